/*
 * Shows the daily check-in panel at most once per local calendar day, keyed by the date as
 * yyyy-MM-dd. Claiming pays 50 coins, records the date and raises the claim counter. NewDay is set
 * to 1 when the panel opens and back to 0 on claim, or whenever today is already recorded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每日签到
/// </summary>
public class CheckIn : MonoBehaviour
{
    private static CheckIn instance;
    public static CheckIn Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 今天还没签到就弹出签到面板
    /// </summary>
    public void ShowPop()
    {
        // Uses local time, so the day changes at local midnight.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (PlayerPrefs.GetString("checkInDate", "") == today)
        {
            PlayerPrefs.SetInt("NewDay", 0);
            return;
        }
        PlayerPrefs.SetInt("NewDay", 1);
        Transform checkInUi = GameObject.Find("Canvas").transform.Find("CheckIn");
        checkInUi.gameObject.SetActive(true);
        // The day shown is the number of past claims plus one. It counts claims, not consecutive
        // days.
        checkInUi.Find("day").GetComponent<Text>().text = "第 " + (PlayerPrefs.GetInt("checkInDays", 0) + 1) + " 天";
        Button claimBtn = checkInUi.Find("claim").GetComponent<Button>();
        claimBtn.onClick.RemoveAllListeners();
        claimBtn.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            MoneyManager.Instance.GetMoney(50);
            // today was captured when the panel opened, so a claim made after midnight records the
            // earlier day.
            PlayerPrefs.SetString("checkInDate", today);
            PlayerPrefs.SetInt("checkInDays", PlayerPrefs.GetInt("checkInDays", 0) + 1);
            PlayerPrefs.SetInt("NewDay", 0);
            checkInUi.gameObject.SetActive(false);
        });
    }
}
