using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ValentineManager : MonoBehaviour
{
    private static ValentineManager instance;
    public static ValentineManager Instance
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
}
