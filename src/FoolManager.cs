/*
 * Drives the fool event entry button on the main screen. A click starts the fool chat round, and
 * the label shows cleared over total levels. The button is visible only on map page 1 while levels
 * remain. Progress comes from the foolLevel key, which ChatManager also uses for this mode. Init
 * must run before UpdateUi or ShowFoolEnter, since both use startBtn.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 愚人节活动
/// </summary>
public class FoolManager : MonoBehaviour
{
    private static FoolManager instance;
    public static FoolManager Instance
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
        startBtn = GameObject.Find("Canvas").transform.Find("Main").Find("fool").GetComponent<Button>();
        startBtn.onClick.RemoveAllListeners();
        startBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            ChatManager.Instance.StartGameFool();
        });
        UpdateUi();
    }

    /// <summary>
    /// 刷新入口进度，全部通关后隐藏入口
    /// </summary>
    public void UpdateUi()
    {
        int total = MainManager.Instance.GetFoolLevelCount();
        // The key holds the next level to play, so done is one less: a stored 4 means 3 cleared.
        int done = PlayerPrefs.GetInt("foolLevel", 1) - 1;
        startBtn.transform.Find("count").GetComponent<Text>().text = done + "/" + total;
        ShowFoolEnter(GameObject.Find("Canvas").transform.Find("Main").Find("Scroll").GetComponent<MainMapScroll>().GetCurPage());
    }

    /// <summary>
    /// 只在地图第 1 页且还有关卡时显示入口
    /// </summary>
    public void ShowFoolEnter(int page)
    {
        // Hidden once the stored level passes the total, for example 11 with 10 levels.
        startBtn.gameObject.SetActive(page == 1 && PlayerPrefs.GetInt("foolLevel", 1) <= MainManager.Instance.GetFoolLevelCount());
    }

    public void UnlockTouxiang()
    {
        TouxiangManager.Instance.UnlockTouxiang(6, 1);
    }
}
