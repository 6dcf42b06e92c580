using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MiniManager : MonoBehaviour
{
    private static MiniManager instance;
    public static MiniManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public void Init() { }
    public bool EnterMini() { return false; }
    public bool PlayMini() { return false; }
    public bool CheckMini() { return false; }
}
