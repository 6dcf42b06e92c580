using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FoolManager : MonoBehaviour
{
    private static FoolManager instance;
    public static FoolManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public Button startBtn;
    public void Init() { }
    public void UpdateUi() { }
    public void UnlockTouxiang() { }
    public void ShowFoolEnter(int page) { }
}
