/*
 * Shows the guide overlay with its hand placed over a target RectTransform, plus a message. A
 * click on the overlay's own Button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导：手指指向入口，点击后关闭
/// </summary>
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

    public void ShowGuide(RectTransform area, string text)
    {
        Transform guideUi = GameObject.Find("Canvas").transform.Find("Guide");
        guideUi.gameObject.SetActive(true);
        // Uses world position, so the hand lines up with area wherever area sits in the hierarchy.
        guideUi.Find("hand").position = area.position;
        guideUi.Find("Text").GetComponent<Text>().text = text;
        Button guideBtn = guideUi.GetComponent<Button>();
        guideBtn.onClick.RemoveAllListeners();
        guideBtn.onClick.AddListener(delegate
        {
            guideUi.gameObject.SetActive(false);
        });
    }
}
