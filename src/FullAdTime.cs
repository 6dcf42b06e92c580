using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FullAdTime : MonoBehaviour
{
    private static FullAdTime instance;
    public static FullAdTime Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public bool CouldShow() { return false; }
    public void StartCd() { }
}
