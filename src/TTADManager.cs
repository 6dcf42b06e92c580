/*
 * Wraps two AdService Ad objects, a rewarded video and an interstitial, and reports clicks, shows
 * and results through Analytics. InitInfo must run before any Show or Check call, because those
 * use the ads directly. The Check methods clear the public events and subscribe this class's close
 * and error handlers once. Callers add their own handlers afterwards, and a close or error runs
 * them at most once before clearing them.
 */
using AdService;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 广告：激励视频、插屏，以及广告埋点
/// </summary>
public class TTADManager : MonoBehaviour
{
    private static TTADManager instance;
    public static TTADManager Instance
    {
        get { return instance; }
    }

    private Ad rewardAd;//激励视频
    private Ad fullAd;//插屏

    public event UnityAction RewardFinish;
    public event UnityAction FullFinish;
    public event UnityAction FullError;

    private void Awake()
    {
        instance = this;
    }

    public void InitInfo()
    {
        rewardAd = new Ad();
        fullAd = new Ad();
    }

    /// <summary>
    /// 激励视频是否已准备好
    /// </summary>
    public bool couldShow
    {
        // False until InitInfo has created the ad; after that, whatever the ad reports.
        get { return rewardAd != null && rewardAd.IsReady(); }
    }

    public void AdButtonClick(int type, string name, string id)
    {
        Analytics.ReportEvent("ad_click", type, name, id);
    }

    public void AdShow(int type, string name, string id)
    {
        Analytics.ReportEvent("ad_show", type, name, id);
    }

    public void AdShowEnd(int type, string name, string id, string result)
    {
        Analytics.ReportEvent("ad_show_end", type, name, id, result);
    }

    public void AutoShowReward()
    {
        rewardAd.Show();
    }

    /// <summary>
    /// 去掉之前广告的奖励回调，只监听这次广告
    /// </summary>
    public void CheckRewardEvent()
    {
        RewardFinish = null;
        // Removing before adding keeps a single subscription however often this is called.
        rewardAd.OnClose -= RewardClose;
        rewardAd.OnClose += RewardClose;
    }

    private void RewardClose(bool ended)
    {
        // A close with ended false grants nothing and leaves the handlers in place until the next
        // CheckRewardEvent.
        if (ended)
        {
            CheatRewardFinish();
        }
    }

    /// <summary>
    /// 直接发放奖励，回调只触发一次
    /// </summary>
    public void CheatRewardFinish()
    {
        // Copy, then clear: each handler runs at most once, and handlers added during the call
        // wait for the next reward.
        UnityAction finish = RewardFinish;
        RewardFinish = null;
        if (finish != null) finish();
    }

    public void AutoShowFull()
    {
        fullAd.Show();
    }

    public void CheckFullEvent()
    {
        FullFinish = null;
        FullError = null;
        fullAd.OnClose -= FullClose;
        fullAd.OnClose += FullClose;
        fullAd.OnError -= FullFail;
        fullAd.OnError += FullFail;
    }

    private void FullClose(bool ended)
    {
        // Any close, finished or not, counts as finished here. Both events are cleared, so the
        // error handlers cannot also fire.
        UnityAction finish = FullFinish;
        FullFinish = null;
        FullError = null;
        if (finish != null) finish();
    }

    private void FullFail(string message)
    {
        // Mirrors FullClose: the error handlers run once and the finish handlers are dropped.
        UnityAction error = FullError;
        FullFinish = null;
        FullError = null;
        if (error != null) error();
    }
}
