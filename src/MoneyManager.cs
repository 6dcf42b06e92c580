/*
 * Keeps the coin total in the money key and writes it, shortened by Conversion.StringUnit, to the
 * main screen and Settle panel counters.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 金币管理
/// </summary>
public class MoneyManager : MonoBehaviour
{
    private static MoneyManager instance;
    public static MoneyManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 获得金币
    /// </summary>
    public void GetMoney(int count)
    {
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + count);
        // Only the main counter is refreshed here. The Settle counter needs UpdateMoneyPointer.
        UpdateMoney();
    }

    /// <summary>
    /// 刷新主界面金币
    /// </summary>
    public void UpdateMoney()
    {
        // For example, 9999 shows as 9999 and 150000 as 15万.
        GameObject.Find("Canvas").transform.Find("Main").Find("gold").Find("count").GetComponent<Text>().text = Conversion.StringUnit(PlayerPrefs.GetInt("money", 0));
    }

    /// <summary>
    /// 刷新结算界面金币
    /// </summary>
    public void UpdateMoneyPointer()
    {
        GameObject.Find("Canvas").transform.Find("Settle").Find("gold").Find("count").GetComponent<Text>().text = Conversion.StringUnit(PlayerPrefs.GetInt("money", 0));
    }
}
