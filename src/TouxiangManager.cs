/*
 * Runs the avatar panel as a singleton set in Awake: Init finds the panel and wires its close
 * button back to the main screen, and must run before OpenTouxiang or any unlock, since both
 * redraw through the panel it stores. Unlocks are PlayerPrefs flags keyed by type and index, and
 * level unlocks also store the latest index under touxiangIndex.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 头像界面：9 个关卡头像及活动头像的解锁
/// </summary>
public class TouxiangManager : MonoBehaviour
{
    private static TouxiangManager instance;
    public static TouxiangManager Instance
    {
        get { return instance; }
    }

    public Sprite[] levelSprites;//关卡头像

    private Transform touxiangUi;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        touxiangUi = GameObject.Find("Canvas").transform.Find("Touxiang");
        Button closeBtn = touxiangUi.Find("close").GetComponent<Button>();
        // Clearing first keeps a repeated Init from stacking close handlers.
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(delegate
        {
            touxiangUi.gameObject.SetActive(false);
            MainManager.Instance.ShowMain();
        });
    }

    public void OpenTouxiang()
    {
        MainManager.Instance.HideMain();
        touxiangUi.gameObject.SetActive(true);
        UpdateUi();
    }

    private void UpdateUi()
    {
        for (int i = 1; i <= levelSprites.Length; i++)
        {
            // Only type 3 flags are read: UnlockLevelTouxiang(2) sets unlockTouxiang3_2, so label
            // 2 reads 已解锁.
            bool unlock = PlayerPrefs.GetInt("unlockTouxiang3_" + i, 0) == 1;
            touxiangUi.Find("level").Find(i.ToString()).GetComponent<Text>().text = unlock ? "已解锁" : "未解锁";
        }
    }

    /// <summary>
    /// 解锁头像
    /// </summary>
    /// <param name="type">3 关卡头像，4 情人节，5 女神节，6 愚人节</param>
    public void UnlockTouxiang(int type, int index)
    {
        PlayerPrefs.SetInt("unlockTouxiang" + type + "_" + index, 1);
        UpdateUi();
        TipPop.GenerateTip("获得新头像", 0.5f);
    }

    /// <summary>
    /// 解锁关卡头像，并记下刚解锁的头像
    /// </summary>
    public void UnlockLevelTouxiang(int index)
    {
        UnlockTouxiang(3, index);
        PlayerPrefs.SetInt("touxiangIndex", index);
    }

    public Sprite GetTouxiangSprite(string name)
    {
        return Resources.Load<Sprite>("Touxiang/" + name);
    }
}
