using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TTADManager : MonoBehaviour
{
    private static TTADManager instance;
    public static TTADManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public bool couldShow;
    public event UnityAction RewardFinish;
    public event UnityAction FullFinish;
    public event UnityAction FullError;
    public void InitInfo() { }
    public void AdButtonClick(int type, string name, string id) { }
    public void AdShow(int type, string name, string id) { }
    public void AdShowEnd(int type, string name, string id, string result) { }
    public void AutoShowReward() { }
    public void CheckRewardEvent() { }
    public void CheatRewardFinish() { }
    public void AutoShowFull() { }
    public void CheckFullEvent() { }
}
