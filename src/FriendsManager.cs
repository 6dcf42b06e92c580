/*
 * Tracks which friends are unlocked through an unlock_ key per friend name, and drives the friends
 * panel and the map hint. Friends come from ExcelReader rows in table order. The first locked
 * friend in that order decides the hint page. Init resolves the panel and must run before
 * OpenFriends. SettleUnlockFriend saves an unlock and refreshes the hint at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友：一行一个好友，名字,解锁方式,关卡,消息
/// </summary>
public class FriendsManager : MonoBehaviour
{
    private static FriendsManager instance;
    public static FriendsManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// 第一个未解锁好友所在的地图页，没有则为 0
    /// </summary>
    [HideInInspector]
    public int levelFriendPage;

    private Transform friendsUi;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        friendsUi = GameObject.Find("Canvas").transform.Find("Friends");
        Button closeBtn = friendsUi.Find("close").GetComponent<Button>();
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(delegate
        {
            friendsUi.gameObject.SetActive(false);
            MainManager.Instance.ShowMain();
        });
        UpdateLevelFriendIndexTip();
    }

    public void OpenFriends()
    {
        MainManager.Instance.HideMain();
        friendsUi.gameObject.SetActive(true);
        foreach (string[] friend in ExcelReader.Instance.friendContent)
        {
            // Each friend name must also be the name of a child under the panel's list.
            friendsUi.Find("list").Find(friend[0]).GetComponent<Text>().text = friend[0] + (IsUnlock(friend[0]) ? "" : "（未解锁）");
        }
    }

    private bool IsUnlock(string name)
    {
        return PlayerPrefs.GetInt("unlock_" + name, 0) == 1;
    }

    /// <summary>
    /// 当前关卡及以前第一个未解锁的好友，没有则为空
    /// </summary>
    public string GetLevelFriends()
    {
        int level = PlayerPrefs.GetInt("level", 1);
        foreach (string[] friend in ExcelReader.Instance.friendContent)
        {
            // Scans in table order and stops at the first match. The result is the earliest locked
            // friend whose level is at or below the saved level.
            if (!IsUnlock(friend[0]) && int.Parse(friend[2]) <= level)
            {
                return friend[0];
            }
        }
        return "";
    }

    public string CheckUnlockWay(string name)
    {
        foreach (string[] friend in ExcelReader.Instance.friendContent)
        {
            if (friend[0] == name)
            {
                // Returns the unlock-way column of the first row with this name, or an empty
                // string if none matches.
                return friend[1];
            }
        }
        return "";
    }

    public void SettleUnlockFriend(string name)
    {
        PlayerPrefs.SetInt("unlock_" + name, 1);
        UpdateLevelFriendIndexTip();
    }

    /// <summary>
    /// 刷新关卡好友提示：当前页是第一个未解锁好友所在页时显示
    /// </summary>
    public void UpdateLevelFriendIndexTip()
    {
        levelFriendPage = 0;
        foreach (string[] friend in ExcelReader.Instance.friendContent)
        {
            if (!IsUnlock(friend[0]))
            {
                // Uses the same 11 points per page: friend level 11 is page 1 and level 12 is page
                // 2. Only the first locked friend counts, even if its level is far ahead.
                levelFriendPage = (int.Parse(friend[2]) - 1) / 11 + 1;
                break;
            }
        }
        int curPage = GameObject.Find("Canvas").transform.Find("Main").Find("Scroll").GetComponent<MainMapScroll>().GetCurPage();
        ShowLevelFriendIndexTip(curPage == levelFriendPage, false);
    }

    public void ShowLevelFriendIndexTip(bool show, bool anima)
    {
        Transform friendTip = GameObject.Find("Canvas").transform.Find("Main").Find("friendTip");
        friendTip.gameObject.SetActive(show);
        if (show && anima)
        {
            // From() makes the tween start at scale 0 and grow back to the current scale.
            friendTip.DOScale(0, 0.5f).From();
        }
    }
}
