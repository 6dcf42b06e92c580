/*
 * Gates interstitial ads on a saved run count and a 60-second cooldown kept only in memory.
 */
using UnityEngine;

/// <summary>
/// 插屏间隔：结算 3 次以上且冷却 60 秒后才可播放
/// </summary>
public class FullAdTime : MonoBehaviour
{
    private static FullAdTime instance;
    public static FullAdTime Instance
    {
        get { return instance; }
    }

    private float cdEndTime;

    private void Awake()
    {
        instance = this;
    }

    public bool CouldShow()
    {
        return PlayerPrefs.GetInt("runCount", 0) >= 3 && Time.time >= cdEndTime;
    }

    public void StartCd()
    {
        // Time.time counts from app start and cdEndTime starts at 0, so no cooldown applies until
        // StartCd is called.
        cdEndTime = Time.time + 60;
    }
}
