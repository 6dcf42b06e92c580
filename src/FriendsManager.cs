using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FriendsManager : MonoBehaviour
{
    private static FriendsManager instance;
    public static FriendsManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public int levelFriendPage;
    public void Init() { }
    public void OpenFriends() { }
    public void ShowLevelFriendIndexTip(bool show, bool anima) { }
    public string GetLevelFriends() { return ""; }
    public string CheckUnlockWay(string name) { return ""; }
    public void SettleUnlockFriend(string name) { }
    public void UpdateLevelFriendIndexTip() { }
}
