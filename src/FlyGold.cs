/*
 * Spawns coin images at a source position and tweens them with DOTween to the gold counter on the
 * Settle panel. Each coin is destroyed on arrival.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 金币飞向结算界面金币栏
/// </summary>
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

    /// <summary>
    /// 每 10 金币一枚，最多 10 枚
    /// </summary>
    public void GenerateGold(Transform from, int count)
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        Vector3 target = canvas.Find("Settle").Find("gold").position;
        // Whole tens only, capped at ten: 35 coins spawn 3 images, 9 spawn none and 250 spawn 10.
        for (int i = 0; i < Mathf.Min(count / 10, 10); i++)
        {
            Image gold = new GameObject("flyGold").AddComponent<Image>();
            gold.transform.SetParent(canvas);
            gold.transform.position = from.position;
            // All coins start at the same point and take 0.5 s, so they move together.
            gold.transform.DOMove(target, 0.5f).OnComplete(delegate
            {
                Destroy(gold.gameObject);
            });
        }
    }
}
