using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FlyGold : MonoBehaviour
{
    private static FlyGold instance;
    public static FlyGold Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public void GenerateGold(Transform from, int count) { }
}
