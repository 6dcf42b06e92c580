using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GuideManager : MonoBehaviour
{
    private static GuideManager instance;
    public static GuideManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }
    public void ShowGuide(RectTransform area, string text) { }
}
