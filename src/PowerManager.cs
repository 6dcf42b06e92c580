/*
 * Stores power in the power key, which defaults to 100 when unset, and shows it as a percentage on
 * the main screen. UsePower spends only when enough is left, and GetPower adds with a cap of 100.
 * The power pop-up offers a rewarded ad that refills to the cap. Init must run before
 * OpenPowerPop, since it resolves the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 体力：0 到 100，每关消耗 powerPerLevel
/// </summary>
public class PowerManager : MonoBehaviour
{
    private static PowerManager instance;
    public static PowerManager Instance
    {
        get { return instance; }
    }

    public const int powerPerLevel = 10;

    private Transform powerPop;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        UpdateUi();
        powerPop = GameObject.Find("Canvas").transform.Find("PowerPop");
        Button adBtn = powerPop.Find("ad").GetComponent<Button>();
        adBtn.onClick.RemoveAllListeners();
        adBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            // The click is reported even when no ad is ready.
            TTADManager.Instance.AdButtonClick(1, "体力", "-1");
            if (TTADManager.Instance.couldShow)
            {
                TTADManager.Instance.AdShow(1, "体力", "-1");
                TTADManager.Instance.AutoShowReward();
                TTADManager.Instance.CheckRewardEvent();
                // The handler is added after CheckRewardEvent, which clears RewardFinish; one
                // added earlier would be wiped.
                TTADManager.Instance.RewardFinish += delegate
                {
                    TTADManager.Instance.AdShowEnd(1, "体力", "-1", "success");
                    // Adding 100 always reaches the cap from any non-negative amount.
                    GetPower(100);
                    ClosePowerPop();
                };
            }
            else
            {
                TipPop.GenerateTip("广告未准备好，请勿频繁点击", 0.5f);
            }
        });
        Button closeBtn = powerPop.Find("close").GetComponent<Button>();
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            ClosePowerPop();
        });
    }

    private void UpdateUi()
    {
        GameObject.Find("Canvas").transform.Find("Main").Find("power").Find("count").GetComponent<Text>().text = PlayerPrefs.GetInt("power", 100) + "%";
    }

    /// <summary>
    /// 使用体力，不够时返回 false
    /// </summary>
    public bool UsePower(int count)
    {
        int power = PlayerPrefs.GetInt("power", 100);
        // With 5 left and a cost of 10, it returns false and leaves power unchanged.
        if (power < count)
        {
            return false;
        }
        PlayerPrefs.SetInt("power", power - count);
        UpdateUi();
        return true;
    }

    public void GetPower(int count)
    {
        // 95 + 10 stores 100, not 105.
        PlayerPrefs.SetInt("power", Mathf.Min(PlayerPrefs.GetInt("power", 100) + count, 100));
        UpdateUi();
    }

    public void OpenPowerPop()
    {
        powerPop.gameObject.SetActive(true);
    }

    private void ClosePowerPop()
    {
        powerPop.gameObject.SetActive(false);
        MainManager.Instance.ShowMain();
    }
}
