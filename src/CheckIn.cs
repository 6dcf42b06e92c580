using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CheckIn : MonoBehaviour
{
    private static CheckIn instance;
    public static CheckIn Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public void ShowPop() { }
}
