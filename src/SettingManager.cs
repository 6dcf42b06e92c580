using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingManager : MonoBehaviour
{
    private static SettingManager instance;
    public static SettingManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public void Init() { }
    public void ButtonClickHaptic() { }
    public void OpenSetting() { }
    public void ShowRate() { }
}
