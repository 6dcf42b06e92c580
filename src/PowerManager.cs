using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PowerManager : MonoBehaviour
{
    private static PowerManager instance;
    public static PowerManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public const int powerPerLevel = 10;
    public void Init() { }
    public bool UsePower(int count) { return true; }
    public void GetPower(int count) { }
    public void OpenPowerPop() { }
}
