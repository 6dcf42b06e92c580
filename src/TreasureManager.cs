/*
 * Runs the main screen's treasure button off the treasureFillCount pref. A click at 5 or more pays
 * 100 money and takes off 5, while below 5 it shows a tip with how many remain. Init must run
 * before UpdateUi, which uses the button it finds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通关宝箱：每通关 5 关可领取一次
/// </summary>
public class TreasureManager : MonoBehaviour
{
    private static TreasureManager instance;
    public static TreasureManager Instance
    {
        get { return instance; }
    }

    private Transform treasure;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        treasure = GameObject.Find("Canvas").transform.Find("Main").Find("treasure");
        Button treasureBtn = treasure.GetComponent<Button>();
        treasureBtn.onClick.RemoveAllListeners();
        treasureBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            int count = PlayerPrefs.GetInt("treasureFillCount", 0);
            if (count < 5)
            {
                TipPop.GenerateTip("再通关 " + (5 - count) + " 关可领取", 0.5f);
                return;
            }
            MoneyManager.Instance.GetMoney(100);
            // Subtracting keeps the surplus: a count of 7 leaves 2.
            PlayerPrefs.SetInt("treasureFillCount", count - 5);
            UpdateUi();
        });
        UpdateUi();
    }

    public void UpdateUi()
    {
        // Capped at 5, so a count of 7 reads 5/5.
        treasure.Find("count").GetComponent<Text>().text = Mathf.Min(PlayerPrefs.GetInt("treasureFillCount", 0), 5) + "/5";
    }
}
