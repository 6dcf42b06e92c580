/*
 * Draws the route across the level map as one thin Image for each pair of neighbouring points. It
 * then colours the segments by progress and scrolls the map to the page holding the current level.
 * The segments are built on the first DrawLine call and kept in a list, and later calls only
 * recolour them, so the point layout must exist before the first call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡路线：相邻两个关卡点之间连一条线
/// </summary>
public class CalculatePath : MonoBehaviour
{
    private static CalculatePath instance;
    public static CalculatePath Instance
    {
        get { return instance; }
    }

    private List<Image> lines;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 画线，已过关卡为白色，其余为灰色，并定位到当前关卡所在页
    /// </summary>
    /// <param name="level">当前关卡数-1</param>
    public void DrawLine(int level)
    {
        int levelCount = MainManager.Instance.GetLevelCount();
        // Built once only: later calls reuse the same segments even if the level count changes.
        if (lines == null)
        {
            lines = new List<Image>();
            for (int i = 0; i < levelCount - 1; i++)
            {
                Transform from = MainManager.Instance.GetPointChild(i);
                Transform to = MainManager.Instance.GetPointChild(i + 1);
                Image line = new GameObject("line").AddComponent<Image>();
                line.transform.SetParent(from.parent.parent);
                // Each segment is centred between the two points, as long as their distance and 10
                // units thick, and turned to the angle from from to to. Points (0,0) and (60,60)
                // give a length of about 84.9 at 45 degrees.
                line.transform.position = (from.position + to.position) / 2;
                line.GetComponent<RectTransform>().sizeDelta = new Vector2(Vector3.Distance(from.position, to.position), 10);
                line.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(to.position.y - from.position.y, to.position.x - from.position.x) * Mathf.Rad2Deg);
                lines.Add(line);
            }
        }
        for (int i = 0; i < lines.Count; i++)
        {
            // With level = 3, segments 0 to 2 (points 1 to 4) are white and the rest are grey.
            lines[i].color = i < level ? Color.white : Color.grey;
        }
        // Eleven points per page: level 10 goes to page 1, level 11 to page 2.
        GameObject.Find("Canvas").transform.Find("Main").Find("Scroll").GetComponent<MainMapScroll>().GoToCurPage(level / 11 + 1);
    }
}
