/*
 * Wires the main screen's valentine button to start the valentine game and labels it
 * cleared/total, hiding it once all levels are cleared. Init must run before UpdateUi, which reads
 * the button it stores.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 情人节活动
/// </summary>
public class ValentineManager : MonoBehaviour
{
    private static ValentineManager instance;
    public static ValentineManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// 主界面活动入口
    /// </summary>
    [HideInInspector]
    public Button startBtn;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        startBtn = GameObject.Find("Canvas").transform.Find("Main").Find("valentine").GetComponent<Button>();
        startBtn.onClick.RemoveAllListeners();
        // Clearing first stops a repeated Init from stacking handlers.
        startBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            ChatManager.Instance.StartGameValentine();
        });
        UpdateUi();
    }

    /// <summary>
    /// 刷新入口进度，全部通关后隐藏入口
    /// </summary>
    public void UpdateUi()
    {
        int total = MainManager.Instance.GetValentineLevelCount();
        // The pref holds the next level, default 1: a stored 4 with 10 levels reads 3/10, and the
        // button stays shown.
        int done = PlayerPrefs.GetInt("valentineLevel", 1) - 1;
        startBtn.transform.Find("count").GetComponent<Text>().text = done + "/" + total;
        startBtn.gameObject.SetActive(done < total);
    }

    public void UnlockTouxiang()
    {
        TouxiangManager.Instance.UnlockTouxiang(4, 1);
    }
}
