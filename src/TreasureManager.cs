using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TreasureManager : MonoBehaviour
{
    private static TreasureManager instance;
    public static TreasureManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public void Init() { }
    public void UpdateUi() { }
}
