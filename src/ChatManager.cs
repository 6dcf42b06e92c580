/*
 * Runs one chat round for the main line, the three event modes, replays and friend chats. Each
 * Start method picks a title and a data row, then passes success and failure callbacks to
 * ShowRound. ShowRound reveals the chat panel behind MainManager's mask transition and binds the
 * two answer buttons. Init must run before any round, because it resolves the panel children used
 * by ShowRound, ClearChat and ReInit. ReInit clears and hides the panel on the way back to the
 * main screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 聊天关卡：一条消息两个回复，选对回复即通关
/// </summary>
public class ChatManager : MonoBehaviour
{
    private static ChatManager instance;
    public static ChatManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// mainLevel、valentineLevel、goddessLevel、foolLevel
    /// </summary>
    [HideInInspector]
    public string chatType;

    private Transform chatUi;
    private Text titleText;
    private Text contentText;
    private Button[] options;
    private Button backBtn;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        chatUi = GameObject.Find("Canvas").transform.Find("Chat");
        titleText = chatUi.Find("title").GetComponent<Text>();
        contentText = chatUi.Find("content").GetComponent<Text>();
        options = new Button[] { chatUi.Find("option1").GetComponent<Button>(), chatUi.Find("option2").GetComponent<Button>() };
        backBtn = chatUi.Find("back").GetComponent<Button>();
        // Listeners are cleared first, so calling Init again does not stack duplicate handlers.
        backBtn.onClick.RemoveAllListeners();
        backBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            // 本局扣过体力才返还
            if (MainManager.Instance.couldReturnPower)
            {
                PowerManager.Instance.GetPower(PowerManager.powerPerLevel);
                MainManager.Instance.couldReturnPower = false;
            }
            // The panel is cleared and hidden before the main screen is shown again.
            ReInit();
            MainManager.Instance.ShowMain();
        });
    }

    /// <summary>
    /// 主线关卡
    /// </summary>
    public void StartGame()
    {
        chatType = "mainLevel";
        // A saved level beyond the table is clamped to the last row, so 120 with 100 rows plays
        // row index 99.
        int level = Mathf.Clamp(PlayerPrefs.GetInt("level", 1), 1, MainManager.Instance.GetLevelCount());
        ShowRound("第 " + level + " 关", ExcelReader.Instance.levelContent[level - 1], Success, Fail);
    }

    public void StartGameValentine()
    {
        chatType = "valentineLevel";
        StartEvent("情人节", ExcelReader.Instance.levelContentValentine);
    }

    public void StartGameGoddess()
    {
        chatType = "goddessLevel";
        StartEvent("女神节", ExcelReader.Instance.levelContentGoddess);
    }

    public void StartGameFool()
    {
        chatType = "foolLevel";
        StartEvent("愚人节", ExcelReader.Instance.levelContentFool);
    }

    private void StartEvent(string title, string[][] content)
    {
        // chatType doubles as the PlayerPrefs key here, so callers set it first. foolLevel, for
        // example, is the same key FoolManager reads for its progress.
        int level = Mathf.Clamp(PlayerPrefs.GetInt(chatType, 1), 1, content.Length);
        ShowRound(title + " 第 " + level + " 关", content[level - 1], Success, Fail);
    }

    /// <summary>
    /// 地图上重玩已过关卡：不结算，不扣体力，不改变关卡进度
    /// </summary>
    public void StartGame_Restart(int level)
    {
        chatType = "mainLevel";
        // level is used as given, without clamping, so it must lie between 1 and the number of
        // main-line rows.
        ShowRound("第 " + level + " 关", ExcelReader.Instance.levelContent[level - 1], delegate
        {
            EndRestart("回答正确");
        }, delegate
        {
            EndRestart("回答错误");
        });
    }

    private void EndRestart(string tip)
    {
        TipPop.GenerateTip(tip, 0.5f);
        ReInit();
        MainManager.Instance.ShowMain();
    }

    /// <summary>
    /// 解救好友后和好友聊天
    /// </summary>
    public void StartGame_Friends(string name)
    {
        foreach (string[] friend in ExcelReader.Instance.friendContent)
        {
            if (friend[0] == name)
            {
                // Only the message column is shown. The null callbacks are never invoked, because
                // a one-element row hides both answer buttons.
                ShowRound(name, new string[] { friend[3] }, null, null);
            }
        }
    }

    private void Success()
    {
        SettleManager.Instance.ShowSuccess(false);
    }

    private void Fail()
    {
        SettleManager.Instance.ShowFail(false);
    }

    /// <summary>
    /// 转场后显示聊天：row 为 消息,回复1,回复2,正确回复
    /// </summary>
    private void ShowRound(string title, string[] row, UnityAction right, UnityAction wrong)
    {
        // Everything inside runs as the mask callback, so the chat panel appears only when
        // MainManager invokes it.
        MainManager.Instance.ShowMask(delegate
        {
            MainManager.Instance.HideMain();
            chatUi.gameObject.SetActive(true);
            titleText.text = title;
            contentText.text = row[0];
            for (int i = 0; i < options.Length; i++)
            {
                Button option = options[i];
                option.gameObject.SetActive(row.Length > 1);
                // A one-element row skips binding, so row[1] to row[3] are never read.
                if (row.Length == 1) continue;
                option.transform.Find("Text").GetComponent<Text>().text = row[i + 1];
                // row[3] holds the correct option's number as text. For a row msg,yes,no,2 the
                // second button gets right and the first gets wrong.
                UnityAction action = (i + 1).ToString() == row[3] ? right : wrong;
                // Old listeners are removed because the same buttons are rebound every round.
                option.onClick.RemoveAllListeners();
                option.onClick.AddListener(delegate
                {
                    SettingManager.Instance.ButtonClickHaptic();
                    // action is a fresh local on each iteration, so each button keeps its own
                    // callback.
                    action();
                });
            }
        });
    }

    public void ClearChat()
    {
        titleText.text = "";
        contentText.text = "";
        foreach (Button option in options)
        {
            option.transform.Find("Text").GetComponent<Text>().text = "";
        }
    }

    public void ReInit()
    {
        // ClearChat runs before hiding, so the next round never shows leftover text.
        ClearChat();
        chatUi.gameObject.SetActive(false);
    }
}
