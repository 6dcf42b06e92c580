/*
 * Drives the end-of-level result screens. Init caches the children of the settle canvas and wires
 * the shared buttons, then ShowSuccess or ShowFail opens the matching panel. On success, a
 * portrait progress bar grows by a fixed step kept in PlayerPrefs; reaching 100% opens a
 * rewarded-ad unlock panel, and otherwise a swinging multiplier pointer or a friend-rescue offer
 * may appear. Most forward exits go through GoNext, which may play an interstitial before GoNext2
 * credits the base reward, advances the current chat type's level counter, and either returns to
 * the main map or starts the next level. The friend-rescue ad goes through GoNextFriends instead.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettleManager : MonoBehaviour // 关卡结算
{
    /// <summary>
    /// Assigns the singleton on Awake, so Instance stays null until this component's Awake has run,
    /// and a later instance replaces an earlier one.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    private static SettleManager instance;
    public static SettleManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Root of every cached reference below; Init fills it, and the result panels toggle it on when
    /// shown and off when the player leaves.
    /// </summary>
    [HideInInspector] public Transform settleUi; // 关卡结算ui

    private Transform successUi; // 成功界面
    private Transform failUi; // 失败界面

    private Button settingEnter; // 设置界面

    [HideInInspector] public Button mapBackBtn;
    /// <summary>
    /// Set by mapBackBtn before GoNext. GoNext2 reads it to return to the main map instead of
    /// auto-starting the next level or a mini game, then clears it.
    /// </summary>
    private bool hasMapBack; // 是否点击返回地图

    /// <summary>
    /// This file only ever clears the flag. While it is true, GoNext2 and GoNext2Power leave the
    /// main, goddess and fool level counters unchanged.
    /// </summary>
    [HideInInspector] public bool inPowerPop;

    private Text goldText;
    private Image touxiangFill; // 成功进度条
    private Text touxiangFillText;

    private Transform friendCell; // 好友解救组件
    private Transform normalTrans;
    private Transform unlockTrans;
    private Transform unlockFinishTrans;
    private Transform pointerTrans;

    private Button normalBtn;
    private Text rewardText;

    private Transform rotate;
    /// <summary>
    /// True after ShowSuccess and false after ShowFail. Level counters in GoNext2 and GoNext2Power
    /// advance only while it is true, except in the valentine branch, which does not check it.
    /// </summary>
    private bool inSuccess;

    /// <summary>
    /// Must run before any Show call, because every cached reference is filled only here. A missing
    /// Canvas or a missing child makes the chained Find and GetComponent calls throw.
    /// </summary>
    public void Init()
    {
        settleUi = GameObject.Find("Canvas").transform.Find("Settle");

        successUi = settleUi.Find("Success");
        failUi = settleUi.Find("Fail");

        settingEnter = settleUi.Find("setting").GetComponent<Button>();

        mapBackBtn = settleUi.Find("back").GetComponent<Button>();

        goldText = settleUi.Find("gold").Find("count").GetComponent<Text>();

        touxiangFill = successUi.Find("touxiang").Find("fill").GetComponent<Image>();
        touxiangFillText = successUi.Find("touxiang").Find("fillText").GetComponent<Text>();

        friendCell = successUi.Find("friendCell");
        normalTrans = successUi.Find("normal");
        unlockTrans = successUi.Find("unlock");
        unlockFinishTrans = successUi.Find("unlockFinish");
        pointerTrans = successUi.Find("pointer");

        normalBtn = normalTrans.Find("claim").GetComponent<Button>();
        rewardText = normalTrans.Find("reward").Find("count").GetComponent<Text>();

        rotate = successUi.Find("touxiang").Find("rotate");

        // Listeners are removed before adding, so calling Init more than once does not make one
        // click run the handler twice.
        settingEnter.onClick.RemoveAllListeners();
        settingEnter.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            SettingManager.Instance.OpenSetting();
        });

        hasMapBack = false;

        inPowerPop = false;
        mapBackBtn.onClick.RemoveAllListeners();
        // The flag is set before GoNext so GoNext2 still sees it when an interstitial delays the
        // call.
        mapBackBtn.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            hasMapBack = true;
            GoNext();
        });
    }

    // 显示成功界面
    public void ShowSuccess(bool miniGame)
    {
        // Resets the per-round flags first. inSuccess stays true until ShowFail, and GoNext2 reads
        // it later to decide whether the level counter advances.
        inPowerPop = false;
        inSuccess = true;
        MainManager.Instance.couldReturnPower = false;

        // Counts settle screens; GoNext resets it to 0 once an interstitial finishes or fails.
        PlayerPrefs.SetInt("runCount", PlayerPrefs.GetInt("runCount", 0) + 1);

        SettingManager.Instance.ShowRate();

        settleUi.gameObject.SetActive(true);
        successUi.gameObject.SetActive(true);
        // From() makes the panel pop in from scale 0 to its current scale with an overshoot.
        successUi.DOScale(0, 0.5f).From().SetEase(Ease.OutBack);

        normalTrans.gameObject.SetActive(true);
        failUi.gameObject.SetActive(false);

        // Sub-panels from an earlier round are hidden. normalBtn and the spinning rotate image
        // stay hidden until the fill animation completes.
        unlockTrans.gameObject.SetActive(false);
        unlockFinishTrans.gameObject.SetActive(false);
        friendCell.gameObject.SetActive(false);
        pointerTrans.gameObject.SetActive(false);

        normalBtn.gameObject.SetActive(false);
        rotate.gameObject.SetActive(false);

        // Matches the condition under which ShowFriend later shows the cell, but does not change
        // levelPassCount, so it can be read here before ShowFriend runs.
        bool hasFriend = CheckHasFriend();

        goldText.text = Conversion.StringUnit(PlayerPrefs.GetInt("money", 0));

        // GetSettleTouxiangIndex returns 1 to 9, so subtracting 1 selects levelSprites[0] to [8].
        int nowTouxiangIndex = GetSettleTouxiangIndex();
        touxiangFill.sprite = TouxiangManager.Instance.levelSprites[nowTouxiangIndex - 1];
        rewardText.text = Conversion.StringUnit(GetReward(miniGame));

        // Example: a stored 0.72 plus 0.18 gives 0.90, so the bar animates from 72% to 90% and
        // 0.90 is saved. The next success gives about 1.08 and takes the unlock branch.
        float nowPercent = PlayerPrefs.GetFloat("settlePercent", 0);
        float nextPercent = nowPercent + GetFillPercent(miniGame);

        // The pointer appears only when the bar will not complete and no friend cell is due.
        // ShowPointer hides normalTrans, so normalBtn, a child of normalTrans, stays out of sight
        // even after it is activated later.
        if (nextPercent < 1 && !hasFriend)
        {
            ShowPointer(miniGame);
        }

        PlayerPrefs.SetInt("treasureFillCount", PlayerPrefs.GetInt("treasureFillCount", 0) + 1);

        touxiangFill.fillAmount = nowPercent;
        touxiangFillText.DOFade(1, 0.5f);
        touxiangFillText.text = (int)(nowPercent * 100) + "%";
        // SetDelay(0.5) holds the fill until the panel pop ends. OnUpdate mirrors the animated
        // fill as a truncated whole percent, so 0.899 shows 89.
        touxiangFill.DOFillAmount(nextPercent, 0.5f).OnUpdate(() =>
        {
            touxiangFillText.text = (int)(touxiangFill.fillAmount * 100) + "%";
        }).OnComplete(() =>
        {
            touxiangFillText.text = (int)(nextPercent * 100) + "%";
            touxiangFillText.DOFade(0, 0.5f);

            // Image clamps fillAmount to 1, while the final label uses nextPercent and can read
            // above 100, for example 108%.
            if (nextPercent >= 1)
            {
                rotate.gameObject.SetActive(true);
                rotate.GetComponent<Image>().DOFade(0, 0.5f).From();
                // Incremental loops add -30 degrees every 0.6s, giving a continuous spin until
                // DOKill in GoNext2 or GoNextFriends; a spin left from an earlier round is killed
                // first.
                rotate.DOKill();
                rotate.DORotate(new Vector3(0, 0, -30), 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

                ShowUnlock();

                // Progress is reset to 0 whether or not the player unlocks the portrait, and any
                // overshoot above 1 is dropped.
                PlayerPrefs.SetFloat("settlePercent", 0);
            }
            else
            {
                PlayerPrefs.SetFloat("settlePercent", nextPercent);

                normalBtn.gameObject.SetActive(true);
                FadeAllGos(normalBtn.transform);

                // Mini games never show the friend offer, and ShowFriend runs only when the bar
                // did not complete.
                if (!miniGame)
                {
                    ShowFriend();
                }
            }
        }).SetDelay(0.5f);

        // The handler is wired at once, but the button becomes visible only when the fill
        // completes.
        normalBtn.onClick.RemoveAllListeners();
        normalBtn.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            GoNext();
        });
    }

    /// <summary>
    /// Replaces the normal and pointer panels with the unlock offer. Claim unlocks the current slot
    /// through a rewarded ad; back skips it. Both store the next slot index.
    /// </summary>
    private void ShowUnlock()
    {
        normalTrans.gameObject.SetActive(false);
        pointerTrans.gameObject.SetActive(false);
        unlockTrans.gameObject.SetActive(true);

        FadeAllGos(unlockTrans);

        var claimBtn = unlockTrans.Find("claim").GetComponent<Button>();
        var backBtn = unlockTrans.Find("back").GetComponent<Button>();

        claimBtn.onClick.RemoveAllListeners();
        claimBtn.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            TTADManager.Instance.AdButtonClick(1, "解锁关卡头像", "-1");

            // Without a ready ad, only a tip appears and the panel stays open for another try.
            if (TTADManager.Instance.couldShow)
            {
                TTADManager.Instance.AdShow(1, "解锁关卡头像", "-1");

                TTADManager.Instance.AutoShowReward();

                TTADManager.Instance.CheckRewardEvent();

                TTADManager.Instance.RewardFinish += delegate
                {
                    TTADManager.Instance.AdShowEnd(1, "解锁关卡头像", "", "success");

                    // The index is read before unlocking, so the next step below starts from the
                    // slot that was just unlocked.
                    int unlockIndex = GetSettleTouxiangIndex();
                    TouxiangManager.Instance.UnlockLevelTouxiang(unlockIndex);
                    // ShowUnlockFinish makes unlockFinishTrans active, which GoNext2 later reads
                    // to open the portrait screen on the main map.
                    ShowUnlockFinish();


                    int next = unlockIndex + 1;
                    if (next > 9)
                    {
                        next = 1;
                    }
                    PlayerPrefs.SetInt("settleTouxiangIndex", next);
                };

                if (PlayerPrefs.GetInt("noAd", 1) == 2)
                {
                    TTADManager.Instance.CheatRewardFinish();
                }
            }
            else
            {
                TipPop.GenerateTip("广告未准备好，请勿频繁点击", 0.5f);
            }
        });

        backBtn.onClick.RemoveAllListeners();
        backBtn.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            // Skipping also moves the stored index forward, so a declined slot is offered again
            // only when the wrap comes back to it.
            int next = GetSettleTouxiangIndex() + 1;
            if (next > 9)
            {
                next = 1;
            }
            PlayerPrefs.SetInt("settleTouxiangIndex", next);

            GoNext();
        });
    }

    // 显示解救成功
    private void ShowUnlockFinish()
    {
        // The active state of unlockFinishTrans doubles as GoNext2's hasUnlockTouxiang flag, so
        // nothing here hides it before GoNext2 reads it.
        unlockTrans.gameObject.SetActive(false);

        unlockFinishTrans.gameObject.SetActive(true);

        // This punch on the fill image is killed, and the rotation reset, in the claim handler.
        touxiangFill.transform.DOPunchRotation(Vector3.one * 0.1f, 0.5f, 4, 0.1f);

        FadeAllGos(unlockFinishTrans);

        var claimBtn = unlockFinishTrans.Find("claim").GetComponent<Button>();

        claimBtn.onClick.RemoveAllListeners();
        claimBtn.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            // GoNext runs before the tween is killed. Without an interstitial, GoNext2 runs right
            // away while unlockFinishTrans is still active.
            GoNext();
            touxiangFill.DOKill();
            touxiangFill.transform.localEulerAngles = Vector3.zero;
        });
    }

    private bool CheckHasFriend()
    {
        // An empty name means no level friend is available.
        if (FriendsManager.Instance.GetLevelFriends() == "") return false;

        if (PlayerPrefs.GetInt("levelPassCount", 0) < 1) return false;

        return true;
    }

    private void ShowFriend()
    {
        string friendName = FriendsManager.Instance.GetLevelFriends();

        if (friendName == "")
        {
            return;
        }

        // levelPassCount alternates between 0 and 1. A call at 0 stores 1 and shows nothing; the
        // next call at 1 resets it to 0 and shows the cell. So a friend appears on every second
        // eligible success.
        int count = PlayerPrefs.GetInt("levelPassCount", 0);
        if (count < 1)
        {
            PlayerPrefs.SetInt("levelPassCount", count + 1);
            return;
        }
        else
        {
            PlayerPrefs.SetInt("levelPassCount", 0);
        }


        friendCell.gameObject.SetActive(true);
        friendCell.DOScale(0, 0.5f).From().SetEase(Ease.OutBack);


        var icon = friendCell.Find("touxiang").GetComponent<Image>();
        icon.sprite = TouxiangManager.Instance.GetTouxiangSprite(friendName);

        var nameText = friendCell.Find("name").GetComponent<Text>();
        nameText.text = friendName;

        var unlock = friendCell.Find("btn").Find("unlock").GetComponent<Button>();
        unlock.onClick.RemoveAllListeners();
        unlock.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            TTADManager.Instance.AdButtonClick(1, "关卡特殊好友", "-1");

            if (TTADManager.Instance.couldShow)
            {
                TTADManager.Instance.AdShow(1, "关卡特殊好友", "-1");

                TTADManager.Instance.AutoShowReward();

                TTADManager.Instance.CheckRewardEvent();

                TTADManager.Instance.RewardFinish += delegate
                {
                    TTADManager.Instance.AdShowEnd(1, "关卡特殊好友", "-1", "success");

                    // GoNextFriends advances the level and closes the settle UI before the friend
                    // chat starts with this name.
                    GoNextFriends();
                    ChatManager.Instance.StartGame_Friends(friendName);

                    // When CheckUnlockWay returns this marker, the friend gets the next sequential
                    // unlock index: the first one stores 1 (the default) and moves the counter to
                    // 2. Other friends only get the unlock_ flag set to 1.
                    if (FriendsManager.Instance.CheckUnlockWay(friendName) == "特殊解锁")
                    {
                        FriendsManager.Instance.SettleUnlockFriend(friendName);

                        int unlockIndex = PlayerPrefs.GetInt("levelFriendsUnlockIndex", 1);

                        PlayerPrefs.SetInt("unlockIndex_" + friendName, unlockIndex);
                        PlayerPrefs.SetInt("levelFriendsUnlockIndex", unlockIndex + 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("unlock_" + friendName, 1);
                    }
                };

                if (PlayerPrefs.GetInt("noAd", 1) == 2)
                {
                    TTADManager.Instance.CheatRewardFinish();
                }
            }
            else
            {
                TipPop.GenerateTip("广告未准备好，请勿频繁点击", 0.5f);
            }
        });
    }

    /// <summary>
    /// Swings the multiplier pointer. An ad click freezes it, reads the multiplier from its angle,
    /// and on reward credits the multiplied gold.
    /// </summary>
    private void ShowPointer(bool miniGame)
    {
        normalTrans.gameObject.SetActive(false);
        pointerTrans.gameObject.SetActive(true);

        FadeAllGos(pointerTrans);

        // The string overloads pair up: StopCoroutine(string) stops only coroutines started by
        // name, so the old swing ends before a new one starts.
        StopCoroutine("PointerAnima");
        StartCoroutine("PointerAnima");


        var claimBtn = pointerTrans.Find("claim").GetComponent<Button>();
        var backBtn = pointerTrans.Find("back").GetComponent<Button>();
        var adBtn = pointerTrans.Find("ad").GetComponent<Button>();
        var pointBg = pointerTrans.Find("pointBg");
        var countText = pointerTrans.Find("reward").Find("count").GetComponent<Text>();

        // Restores the button layout, because a previous reward hid ad, back and pointBg and
        // showed claim.
        adBtn.gameObject.SetActive(true);
        claimBtn.gameObject.SetActive(false);
        backBtn.gameObject.SetActive(true);
        pointBg.gameObject.SetActive(true);

        adBtn.onClick.RemoveAllListeners();
        adBtn.transform.DOKill();
        adBtn.transform.localScale = Vector3.one;
        // Yoyo loop pulses 1.0 to 1.1 forever until DOKill on ad click; a leftover pulse is killed
        // and the scale reset first so it does not start from 1.1.
        adBtn.transform.DOScale(1.1f, 0.7f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        adBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();

            TTADManager.Instance.AdButtonClick(1, "多倍结算", "-1");

            if (TTADManager.Instance.couldShow)
            {
                // The swing is stopped and the pointer tween paused before GetPointRate, so the
                // multiplier matches where the pointer visibly stopped.
                StopCoroutine("PointerAnima");
                pointerTrans.Find("pointBg").Find("point").DOPause();
                int rate = GetPointRate();

                adBtn.transform.DOKill();
                adBtn.transform.localScale = Vector3.one;

                TTADManager.Instance.AdShow(1, "多倍结算", "-1");

                TTADManager.Instance.AutoShowReward();

                TTADManager.Instance.CheckRewardEvent();

                TTADManager.Instance.RewardFinish += delegate
                {
                    TTADManager.Instance.AdShowEnd(1, "多倍结算", "", "success");

                    adBtn.gameObject.SetActive(false);
                    backBtn.gameObject.SetActive(false);
                    pointBg.gameObject.SetActive(false);
                    claimBtn.gameObject.SetActive(true);

                    // Example: at rate 4 the label shows 40. GetMoney credits 30 now, and the
                    // claim's GoNext2 credits GetReward's 10 for any of the four handled chat
                    // types, for 40 in total.
                    int addVal = GetReward(miniGame) * rate;
                    countText.text = Conversion.StringUnit(addVal);

                    MoneyManager.Instance.GetMoney(addVal - 10);
                    MoneyManager.Instance.UpdateMoneyPointer();

                    // Gold flies out from the pointer background to show the credited amount.
                    FlyGold.Instance.GenerateGold(pointBg, addVal);

                    claimBtn.onClick.RemoveAllListeners();
                    claimBtn.onClick.AddListener(() =>
                    {
                        SettingManager.Instance.ButtonClickHaptic();

                        GoNext();
                    });
                };
                if (PlayerPrefs.GetInt("noAd", 1) == 2)
                {
                    TTADManager.Instance.CheatRewardFinish();
                }
            }
            else
            {
                TipPop.GenerateTip("广告未准备好，请勿频繁点击", 0.5f);
            }
        });

        backBtn.onClick.RemoveAllListeners();
        backBtn.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            GoNext();
        });
    }

    /// <summary>
    /// Swings the pointer from -40 to 40 degrees in one second and back, forever, until
    /// StopCoroutine. The ad label tracks ten times the multiplier the current angle would give.
    /// </summary>
    private IEnumerator PointerAnima()
    {
        Transform point = pointerTrans.Find("pointBg").Find("point");
        Text countText = pointerTrans.Find("ad").Find("count").GetComponent<Text>();


        point.DOKill();
        // DOKill clears any tween left from an earlier round, including one paused by an ad click,
        // before the pointer is put at -40.
        point.localEulerAngles = new Vector3(0, 0, -40);

        while (true)
        {
            point.DOLocalRotate(new Vector3(0, 0, 40), 1).SetEase(Ease.Linear).OnUpdate(delegate
            {
                // localEulerAngles.z comes back in 0 to 360, so -30 reads as 330; folding gives
                // 30.
                float nowEular = Mathf.Abs(point.localEulerAngles.z);

                if (nowEular > 180)
                {
                    nowEular = Mathf.Abs(nowEular - 360);
                }

                // Example: z=0 gives (2+3)*10=50; |z|=20 gives (2+1.5)*10=35; |z|=40 gives 20.
                // This is a linear 20-to-50 readout, while GetPointRate uses steps.
                countText.text = ((2 + (40 - nowEular) / 40 * 3) * 10).ToString("0");
            });

            // The wait equals the one-second tween, so each half swing ends before the reverse one
            // starts.
            yield return new WaitForSeconds(1);

            point.DOLocalRotate(new Vector3(0, 0, -40), 1).SetEase(Ease.Linear).OnUpdate(delegate
            {
                float nowEular = Mathf.Abs(point.localEulerAngles.z);

                if (nowEular > 180)
                {
                    nowEular = Mathf.Abs(nowEular - 360);
                }

                countText.text = ((2 + (40 - nowEular) / 40 * 3) * 10).ToString("0");
            });

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Maps the folded angle to a step multiplier: below 8 degrees gives 5, below 16 gives 4, below
    /// 27 gives 3, and anything wider gives 2. Example: z=330 folds to 30 and gives 2; z=10 gives
    /// 4.
    /// </summary>
    private int GetPointRate()
    {
        Transform point = pointerTrans.Find("pointBg").Find("point");

        float nowEular = Mathf.Abs(point.localEulerAngles.z);
        if (nowEular > 180)
        {
            nowEular = Mathf.Abs(nowEular - 360);
        }

        if (nowEular < 8)
        {
            return 5;
        }
        else if (nowEular < 16)
        {
            return 4;
        }
        else if (nowEular < 27)
        {
            return 3;
        }
        else
        {
            return 2;
        }
    }

    // 显示失败界面
    public void ShowFail(bool miniGame)
    {
        // Mirrors ShowSuccess's flag reset but clears inSuccess, so GoNext2 and GoNext2Power will
        // not advance the main, goddess or fool counters.
        inPowerPop = false;

        inSuccess = false;
        MainManager.Instance.couldReturnPower = false;

        PlayerPrefs.SetInt("runCount", PlayerPrefs.GetInt("runCount", 0) + 1);

        settleUi.gameObject.SetActive(true);
        successUi.gameObject.SetActive(false);
        unlockFinishTrans.gameObject.SetActive(false);
        failUi.gameObject.SetActive(true);

        failUi.DOScale(0, 0.5f).From().SetEase(Ease.OutBack);

        goldText.text = Conversion.StringUnit(PlayerPrefs.GetInt("money", 0));

        var claimBtn = failUi.Find("claim").GetComponent<Button>();
        var backBtn = failUi.Find("back").GetComponent<Button>();
        var backBtn2 = failUi.Find("back2").GetComponent<Button>();
        Transform claimBtnAvoid = claimBtn.transform.Find("avoid");
        Transform claimBtnMoney = claimBtn.transform.Find("money");

        Text sign = failUi.Find("reward").Find("-").GetComponent<Text>();
        Text count = failUi.Find("reward").Find("count").GetComponent<Text>();
        Text signPower = failUi.Find("reward2").Find("-").GetComponent<Text>();
        Text countPower = failUi.Find("reward2").Find("count").GetComponent<Text>();

        // A fixed gold penalty of 20, plus the power cost shown as a percentage.
        int deduct = 20;
        int deductPower = PowerManager.powerPerLevel;
        sign.text = "-";
        count.text = deduct.ToString();
        signPower.text = "-";
        countPower.text = deductPower + "%";



        // Checked before the deduction at the end of this method. It picks which icon the claim
        // button shows and how the ad reward is labelled.
        bool moneyEnough = PlayerPrefs.GetInt("money", 0) >= deduct;

        claimBtnAvoid.gameObject.SetActive(moneyEnough);
        claimBtnMoney.gameObject.SetActive(!moneyEnough);

        claimBtn.gameObject.SetActive(true);
        backBtn.gameObject.SetActive(true);
        backBtn2.gameObject.SetActive(false);

        claimBtn.transform.DOKill();
        claimBtn.transform.localScale = Vector3.one;
        claimBtn.transform.DOScale(1.1f, 0.7f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        claimBtn.onClick.RemoveAllListeners();
        claimBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();

            TTADManager.Instance.AdButtonClick(1, "直接通关", "-1");

            if (TTADManager.Instance.couldShow)
            {
                TTADManager.Instance.AdShow(1, "直接通关", "-1");

                TTADManager.Instance.AutoShowReward();

                TTADManager.Instance.CheckRewardEvent();

                TTADManager.Instance.RewardFinish += delegate
                {
                    TTADManager.Instance.AdShowEnd(1, "直接通关", "", "success");

                    // After the ad, the label reads 0 when the player could pay. Otherwise 100
                    // gold is credited and shown as +100. The power cost is given back either way,
                    // and the back2 button replaces back.
                    if (moneyEnough)
                    {
                        count.text = "0";
                    }
                    else
                    {
                        MoneyManager.Instance.GetMoney(100);
                        goldText.text = Conversion.StringUnit(PlayerPrefs.GetInt("money", 0));
                        count.text = "100";
                        sign.text = "+";
                    }


                    PowerManager.Instance.GetPower(PowerManager.powerPerLevel);
                    countPower.text = deductPower + "%";
                    signPower.text = "+";


                    claimBtn.transform.DOKill();
                    claimBtn.transform.localScale = Vector3.one;
                    claimBtn.gameObject.SetActive(false);
                    backBtn.gameObject.SetActive(false);
                    backBtn2.gameObject.SetActive(true);
                };

                if (PlayerPrefs.GetInt("noAd", 1) == 2)
                {
                    TTADManager.Instance.CheatRewardFinish();
                }
            }
            else
            {
                TipPop.GenerateTip("广告未准备好，请勿频繁点击", 0.5f);
            }
        });
        // The penalty is taken as soon as the panel opens, whether or not moneyEnough is true.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) - deduct);

        backBtn.onClick.RemoveAllListeners();
        backBtn.onClick.AddListener(() =>
        {
            SettingManager.Instance.ButtonClickHaptic();

            Restart(miniGame);
        });

        backBtn2.onClick.RemoveAllListeners();
        // back2 shows only after the fail ad reward. It retries through backBtn's handler, then
        // refunds the 20 deducted when the panel opened.
        backBtn2.onClick.AddListener(() =>
        {
            backBtn.onClick.Invoke();
            MoneyManager.Instance.GetMoney(deduct);
        });
    }

    /// <summary>
    /// Fixed at 10 whatever the flag. GoNext2 and GoNextFriends credit this amount, and the pointer
    /// reward multiplies it.
    /// </summary>
    private int GetReward(bool miniGame)
    {
        return 10;
    }

    /// <summary>
    /// A fixed step of 0.18, so six successes carry an empty bar past 1.
    /// </summary>
    private float GetFillPercent(bool miniGame)
    {
        return 0.18f;
    }

    // 进行下一阶段
    public void GoNext()
    {
        // When FullAdTime allows, an interstitial plays. Both finish and error continue to
        // GoNext2, restart the cooldown and reset runCount, so the flow goes on even if the ad
        // fails. Otherwise GoNext2 runs at once and runCount is kept.
        if (FullAdTime.Instance.CouldShow())
        {
            TTADManager.Instance.AdShow(2, "结算插屏", "-1");

            TTADManager.Instance.AutoShowFull();

            TTADManager.Instance.CheckFullEvent();

            TTADManager.Instance.FullFinish += delegate
            {
                GoNext2();

                TTADManager.Instance.AdShowEnd(2, "结算插屏", "-1", "成功");

                FullAdTime.Instance.StartCd();
                PlayerPrefs.SetInt("runCount", 0);
            };
            TTADManager.Instance.FullError += delegate
            {
                GoNext2();

                TTADManager.Instance.AdShowEnd(2, "结算插屏", "-1", "失败");

                FullAdTime.Instance.StartCd();
                PlayerPrefs.SetInt("runCount", 0);
            };
        }
        else
        {
            GoNext2();
        }
    }


    // 进行下一阶段1
    public void GoNext2Power()
    {
        // Advances the level counter for the main, goddess and fool types with the same guards as
        // GoNext2, but touches no UI. The valentine type is not handled here.
        if (ChatManager.Instance.chatType == "mainLevel")
        {
            if (inSuccess && !inPowerPop && !MiniManager.Instance.CheckMini())
            {
                int level = PlayerPrefs.GetInt("level", 1);

                // The cap lets the counter reach count+1 and no further. With 30 levels, level 30
                // becomes 31 and then stays 31.
                if (level <= MainManager.Instance.GetLevelCount())
                {
                    PlayerPrefs.SetInt("level", level + 1);
                }
            }
        }
        else if (ChatManager.Instance.chatType == "goddessLevel")
        {
            if (inSuccess && !inPowerPop)
            {
                int level = PlayerPrefs.GetInt("goddessLevel", 1);
                if (level <= MainManager.Instance.GetGoddessLevelCount())
                {
                    PlayerPrefs.SetInt("goddessLevel", level + 1);
                }
            }
        }
        else if (ChatManager.Instance.chatType == "foolLevel")
        {
            if (inSuccess && !inPowerPop)
            {
                int level = PlayerPrefs.GetInt("foolLevel", 1);
                if (level <= MainManager.Instance.GetFoolLevelCount())
                {
                    PlayerPrefs.SetInt("foolLevel", level + 1);
                }
            }
        }
    }

    private void GoNext2()
    {
        if (ChatManager.Instance.chatType == "mainLevel")
        {
            // Read first, because this panel's active state is the only record that a portrait was
            // unlocked this round.
            bool hasUnlockTouxiang = unlockFinishTrans.gameObject.activeSelf;


            // The mini game path returns early without advancing the level. hasMapBack is already
            // false here, so it needs no reset.
            if (!hasMapBack && !hasUnlockTouxiang && MiniManager.Instance.PlayMini())
            {
                ChatManager.Instance.ClearChat();
                settleUi.gameObject.SetActive(false);

                MoneyManager.Instance.GetMoney(GetReward(true));

                rotate.DOKill();
                rotate.localEulerAngles = Vector3.zero;
                return;
            }

            // Advances only after a real success, outside a power pop and not in a mini game.
            if (inSuccess && !inPowerPop && !MiniManager.Instance.CheckMini())
            {
                int level = PlayerPrefs.GetInt("level", 1);

                if (level <= MainManager.Instance.GetLevelCount())
                {
                    PlayerPrefs.SetInt("level", level + 1);
                }
            }

            inPowerPop = false;
            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            MainManager.Instance.InitUi();
            ChatManager.Instance.ReInit();

            // These read the level after the increment. Finishing level 1 stores 2, so the friends
            // guide shows once while its flag is 0.
            bool hasFriendsGuide = PlayerPrefs.GetInt("FriendsGuide1", 0) == 0 && PlayerPrefs.GetInt("level", 1) == 2;
            bool hasTouxiangGuide = PlayerPrefs.GetInt("TouxiangGuide1", 0) == 0 && PlayerPrefs.GetInt("level", 1) == 3;
            bool hasCheckIn1 = PlayerPrefs.GetInt("level", 1) == 4;
            // The two check-in conditions exclude each other by level (4 versus above 4), so at
            // most one ShowPop runs.
            bool hasCheckIn2 = PlayerPrefs.GetInt("NewDay", 1) == 1 && PlayerPrefs.GetInt("level", 1) > 4;

            // Any pending guide, check-in, unlocked portrait or map-back request returns to the
            // main map behind the mask. Otherwise the next level starts by invoking the startGame
            // button.
            if (hasFriendsGuide || hasTouxiangGuide || hasCheckIn1 || hasCheckIn2 || hasUnlockTouxiang || hasMapBack)
            {
                MainManager.Instance.ShowMask(() =>
                {
                    MainManager.Instance.ShowMain();
                    TreasureManager.Instance.UpdateUi();
                    FriendsManager.Instance.UpdateLevelFriendIndexTip();

                    // The else-if chain shows at most one guide or portrait screen per return.
                    if (hasFriendsGuide)
                    {
                        PlayerPrefs.SetInt("FriendsGuide1", 1);
                        GuideManager.Instance.ShowGuide(MainManager.Instance.GetMainTrans("friends").Find("guideArea").GetComponent<RectTransform>(), "");
                    }
                    else if (hasTouxiangGuide)
                    {
                        PlayerPrefs.SetInt("TouxiangGuide1", 1);
                        GuideManager.Instance.ShowGuide(MainManager.Instance.GetMainTrans("touxiang").Find("guideArea").GetComponent<RectTransform>(), "");
                    }
                    else if (hasUnlockTouxiang)
                    {
                        TouxiangManager.Instance.OpenTouxiang();
                        int nowIndex = PlayerPrefs.GetInt("touxiangIndex", 1);
                        TouxiangManager.Instance.UnlockTouxiang(3, nowIndex);
                    }



                    if (hasCheckIn1)
                    {
                        CheckIn.Instance.ShowPop();
                    }

                    if (hasCheckIn2)
                    {
                        CheckIn.Instance.ShowPop();
                    }
                });
            }
            else
            {
                MainManager.Instance.GetMainTrans("startGame").GetComponent<Button>().onClick.Invoke();
            }

            // Stops the endless spin started in ShowSuccess and clears its leftover angle.
            rotate.DOKill();
            rotate.localEulerAngles = Vector3.zero;

            hasMapBack = false;
        }
        else if (ChatManager.Instance.chatType == "valentineLevel")
        {
            // The level is read before the increment, so the thresholds compare against the level
            // just finished. Finishing level 12 or later unlocks the portrait and returns to the
            // main map. This branch has no inSuccess guard.
            int level = PlayerPrefs.GetInt("valentineLevel", 1);

            if (level <= MainManager.Instance.GetValentineLevelCount())
            {
                PlayerPrefs.SetInt("valentineLevel", level + 1);
            }

            if (level >= 12)
            {
                ValentineManager.Instance.UnlockTouxiang();
            }

            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            ValentineManager.Instance.UpdateUi();
            ChatManager.Instance.ReInit();

            if (level >= 12 || hasMapBack)
            {
                MainManager.Instance.ShowMask(() =>
                {
                    MainManager.Instance.ShowMain();
                    TreasureManager.Instance.UpdateUi();
                });
            }
            else
            {
                ValentineManager.Instance.startBtn.onClick.Invoke();
            }

            hasMapBack = false;
        }
        else if (ChatManager.Instance.chatType == "goddessLevel")
        {
            // Same pattern as valentine, with a threshold of 8, but the increment is guarded by
            // inSuccess and inPowerPop, and inPowerPop is cleared only after that check.
            int level = PlayerPrefs.GetInt("goddessLevel", 1);
            if (inSuccess && !inPowerPop && level <= MainManager.Instance.GetGoddessLevelCount())
            {
                PlayerPrefs.SetInt("goddessLevel", level + 1);
            }

            inPowerPop = false;

            if (level >= 8)
            {
                GoddessManager.Instance.UnlockTouxiang();
            }

            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            GoddessManager.Instance.UpdateUi();
            ChatManager.Instance.ReInit();

            if (level >= 8 || hasMapBack)
            {
                MainManager.Instance.ShowMask(() =>
                {
                    MainManager.Instance.ShowMain();
                    TreasureManager.Instance.UpdateUi();
                });
            }
            else
            {
                GoddessManager.Instance.startBtn.onClick.Invoke();
            }

            hasMapBack = false;
        }
        else if (ChatManager.Instance.chatType == "foolLevel")
        {
            // Same pattern with a threshold of 7 and the same guards as the goddess branch.
            int level = PlayerPrefs.GetInt("foolLevel", 1);
            if (inSuccess && !inPowerPop && level <= MainManager.Instance.GetFoolLevelCount())
            {
                PlayerPrefs.SetInt("foolLevel", level + 1);
            }

            inPowerPop = false;

            if (level >= 7)
            {
                FoolManager.Instance.UnlockTouxiang();
            }

            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            FoolManager.Instance.UpdateUi();
            ChatManager.Instance.ReInit();

            if (level >= 7 || hasMapBack)
            {
                MainManager.Instance.ShowMask(() =>
                {
                    MainManager.Instance.ShowMain();
                    TreasureManager.Instance.UpdateUi();
                });
            }
            else
            {
                FoolManager.Instance.startBtn.onClick.Invoke();
            }

            hasMapBack = false;
        }
    }

    private void GoNextFriends()
    {
        // Like GoNext2 but without the inSuccess and inPowerPop checks or any routing to the map
        // or next level, because the caller starts the friend chat right after.
        if (ChatManager.Instance.chatType == "mainLevel")
        {
            if (!MiniManager.Instance.CheckMini())
            {
                int level = PlayerPrefs.GetInt("level", 1);

                if (level <= MainManager.Instance.GetLevelCount())
                {
                    PlayerPrefs.SetInt("level", level + 1);
                }
            }

            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            MainManager.Instance.InitUi();
            ChatManager.Instance.ReInit();

            rotate.DOKill();
            rotate.localEulerAngles = Vector3.zero;
        }
        else if (ChatManager.Instance.chatType == "valentineLevel")
        {
            int level = PlayerPrefs.GetInt("valentineLevel", 1);

            if (level <= MainManager.Instance.GetValentineLevelCount())
            {
                PlayerPrefs.SetInt("valentineLevel", level + 1);
            }

            if (level >= 12)
            {
                ValentineManager.Instance.UnlockTouxiang();
            }

            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            ValentineManager.Instance.UpdateUi();
            ChatManager.Instance.ReInit();
        }
        else if (ChatManager.Instance.chatType == "goddessLevel")
        {
            int level = PlayerPrefs.GetInt("goddessLevel", 1);
            if (level <= MainManager.Instance.GetGoddessLevelCount())
            {
                PlayerPrefs.SetInt("goddessLevel", level + 1);
            }

            if (level >= 8)
            {
                GoddessManager.Instance.UnlockTouxiang();
            }


            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            GoddessManager.Instance.UpdateUi();
            ChatManager.Instance.ReInit();
        }
        else if (ChatManager.Instance.chatType == "foolLevel")
        {
            int level = PlayerPrefs.GetInt("foolLevel", 1);
            if (level <= MainManager.Instance.GetFoolLevelCount())
            {
                PlayerPrefs.SetInt("foolLevel", level + 1);
            }

            if (level >= 7)
            {
                FoolManager.Instance.UnlockTouxiang();
            }

            settleUi.gameObject.SetActive(false);

            MoneyManager.Instance.GetMoney(GetReward(false));

            FoolManager.Instance.UpdateUi();
            ChatManager.Instance.ReInit();
        }
    }

    private void Restart(bool miniGame)
    {
        // Retries the same round: mini games replay through MiniManager; otherwise the chat is
        // re-initialized and restarted for its type. An unknown type only gets ReInit.
        settleUi.gameObject.SetActive(false);
        if (miniGame)
        {
            MiniManager.Instance.PlayMini();
        }
        else
        {
            ChatManager.Instance.ReInit();

            if (ChatManager.Instance.chatType == "mainLevel")
            {
                ChatManager.Instance.StartGame();
            }
            else if (ChatManager.Instance.chatType == "valentineLevel")
            {
                ChatManager.Instance.StartGameValentine();
            }
            else if (ChatManager.Instance.chatType == "goddessLevel")
            {
                ChatManager.Instance.StartGameGoddess();
            }
            else if (ChatManager.Instance.chatType == "foolLevel")
            {
                ChatManager.Instance.StartGameFool();
            }
        }

    }

    private void FadeAllGos(Transform parent)
    {
        // GetComponentsInChildren includes the parent and, by default, only active objects, so
        // anything activated after this call is not faded in.
        Image[] images = parent.GetComponentsInChildren<Image>();
        Text[] texts = parent.GetComponentsInChildren<Text>();

        foreach (var image in images)
        {
            // From() makes each fade run from alpha 0 up to the component's current alpha over 0.5
            // seconds.
            image.DOFade(0, 0.5f).From();
        }

        foreach (var text in texts)
        {
            text.DOFade(0, 0.5f).From();
        }
    }

    private int GetSettleTouxiangIndex()
    {
        // Starts at the stored index (default 1) and walks forward past slots whose
        // unlockTouxiang3_<index> key is 1, wrapping from 9 to 1. Example: start at 8 with slots 8
        // and 9 unlocked and 1 locked, and it returns 1.
        int nowIndex = PlayerPrefs.GetInt("settleTouxiangIndex", 1);

        bool unlock = PlayerPrefs.GetInt("unlockTouxiang" + 3 + "_" + nowIndex, 0) == 1;

        int checkCount = 0;
        while (true)
        {
            if (!unlock)
            {
                break;
            }

            nowIndex++;
            if (nowIndex > 9)
            {
                nowIndex = 1;
            }
            unlock = PlayerPrefs.GetInt("unlockTouxiang" + 3 + "_" + nowIndex, 0) == 1;
            checkCount++;

            // After ten steps every slot has been checked and found unlocked, so it falls back to
            // 1.
            if (checkCount > 9)
            {
                nowIndex = 1;
                break;
            }
        }

        return nowIndex;
    }
}
