/*
 * Runs a three-box guessing game after every fifth main-line level. PlayMini marks the level as
 * pending in miniLevel and opens the panel, and EnterMini reopens a pending game later. A correct
 * pick stores the level in miniPassLevel and clears the pending mark before SettleManager shows
 * success. A wrong pick leaves the mark set, so the game can be entered again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小游戏：三个盒子猜一个，每 5 关通关后玩一次
/// </summary>
public class MiniManager : MonoBehaviour
{
    private static MiniManager instance;
    public static MiniManager Instance
    {
        get { return instance; }
    }

    private Transform miniUi;
    private int prizeIndex;//有奖的盒子

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        miniUi = GameObject.Find("Canvas").transform.Find("Mini");
        for (int i = 1; i <= 3; i++)
        {
            // Copied on each iteration, so each listener sees its own box number.
            int index = i;
            Button box = miniUi.Find("box" + i).GetComponent<Button>();
            box.onClick.RemoveAllListeners();
            box.onClick.AddListener(delegate
            {
                SettingManager.Instance.ButtonClickHaptic();
                miniUi.gameObject.SetActive(false);
                if (index == prizeIndex)
                {
                    PlayerPrefs.SetInt("miniPassLevel", PlayerPrefs.GetInt("miniLevel", 0));
                    PlayerPrefs.SetInt("miniLevel", 0);
                    SettleManager.Instance.ShowSuccess(true);
                }
                else
                {
                    SettleManager.Instance.ShowFail(true);
                }
            });
        }
    }

    /// <summary>
    /// 当前关卡是小游戏关且未通过时开始小游戏
    /// </summary>
    public bool PlayMini()
    {
        int level = PlayerPrefs.GetInt("level", 1);
        // Levels 5, 10, 15 and so on qualify. A level already stored as passed is skipped.
        if (level % 5 != 0 || PlayerPrefs.GetInt("miniPassLevel", 0) == level)
        {
            return false;
        }
        PlayerPrefs.SetInt("miniLevel", level);
        StartMini();
        return true;
    }

    /// <summary>
    /// 有待玩的小游戏时开始
    /// </summary>
    public bool EnterMini()
    {
        if (!CheckMini())
        {
            return false;
        }
        StartMini();
        return true;
    }

    public bool CheckMini()
    {
        return PlayerPrefs.GetInt("miniLevel", 0) != 0;
    }

    private void StartMini()
    {
        MainManager.Instance.HideMain();
        miniUi.gameObject.SetActive(true);
        // Integer Random.Range excludes the upper bound, so the prize box is 1, 2 or 3. It is
        // drawn anew each time the game opens.
        prizeIndex = Random.Range(1, 4);
    }
}
