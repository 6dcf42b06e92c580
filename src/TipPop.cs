/*
 * Puts the text on a new object under Canvas, then after time seconds fades its alpha to 0 over
 * 0.5 s and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示弹窗
/// </summary>
public static class TipPop
{
    /// <summary>
    /// 显示提示，time 秒后 0.5 秒淡出并销毁
    /// </summary>
    public static void GenerateTip(string text, float time)
    {
        Text tip = new GameObject("tip").AddComponent<Text>();
        tip.transform.SetParent(GameObject.Find("Canvas").transform);
        tip.text = text;
        tip.DOFade(0, 0.5f).SetDelay(time).OnComplete(delegate
        {
            Object.Destroy(tip.gameObject);
        });
    }
}
