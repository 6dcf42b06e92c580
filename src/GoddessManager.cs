using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GoddessManager : MonoBehaviour
{
    private static GoddessManager instance;
    public static GoddessManager Instance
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
