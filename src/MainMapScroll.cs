/*
 * Snaps the main level map's horizontal scroll to whole pages after a drag and keeps
 * page-dependent tips in step. Start adds a listener that only flags that the scroll moved. On
 * release, Update compares the pointer with where it was pressed: it moves to the next or previous
 * page when the pointer travelled more than 90 pixels, and otherwise snaps back to the current
 * page. GoToCurPage jumps instantly, while GoToPage tweens over 0.5 s. Both clamp to 1..pageCount,
 * update curPageIndex and refresh the entry tips.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMapScroll : MonoBehaviour
{

    private Transform main;
    private ScrollRect scroll;

    private void Start()
    {
        main = GameObject.Find("Canvas").transform.Find("Main");
        scroll = main.Find("Scroll").GetComponent<ScrollRect>();
        scroll.onValueChanged.RemoveAllListeners();
        // Only sets a flag; Update reads and clears it on mouse-up, so a tap that did not scroll
        // changes nothing.
        scroll.onValueChanged.AddListener(delegate (Vector2 v2) { scrollValueChange = true; });
    }

    /// <summary>
    /// Page numbers are 1-based.
    /// </summary>
    int curPageIndex = 1;//当前页码
    /// <summary>
    /// Fixed at 10 here; this value alone decides the snap positions.
    /// </summary>
    private int pageCount = 10;//总页数
    private Vector2 mouseDownPos = Vector2.zero;

    /// <summary>
    /// 直接定位到某页
    /// </summary>
    /// <param name="index"></param>
    public void GoToCurPage(int index)
    {
        float[] valueArray = new float[pageCount];
        // Page p maps to (p - 1) / (pageCount - 1); with 10 pages, page 4 maps to 3/9 ≈ 0.333 and
        // page 10 maps to 1.
        float perValue = 1f / (pageCount - 1);
        for (int i = 0; i < valueArray.Length; i++)
        {
            valueArray[i] = i * perValue;
        }

        // Indices below 1 go to the first page; anything at or beyond pageCount goes to the far
        // right edge.
        if (index <= 1)
        {
            index = 1;
            scroll.horizontalNormalizedPosition = valueArray[index - 1];
            curPageIndex = index;
        }
        else if (index >= pageCount)
        {
            scroll.horizontalNormalizedPosition = 1;
            curPageIndex = pageCount;
        }
        else
        {                         
            scroll.horizontalNormalizedPosition = valueArray[index - 1];
            curPageIndex = index;
        }
        // The friend tip receives the index as passed in, after the first-page clamp, and is shown
        // without animation.
        UpdateLevelFriendTip(index,false);
        UpdateValentineEnter(index);
        UpdateGoddessEnter(index);
        UpdateFoolEnter(index);

    }
    /// <summary>
    /// 换页
    /// </summary>
    /// <param name="index"></param>
    void GoToPage(int index)
    {
        float[] valueArray = new float[pageCount];
        float perValue = 1f / (pageCount - 1);
        for (int i = 0; i < valueArray.Length; i++)
        {
            valueArray[i] = i * perValue;
        }

        if (index <= 1)
        {
            index = 1;
            scroll.DOHorizontalNormalizedPos(valueArray[index - 1], 0.5f);
            curPageIndex = index;
        }
        else if (index >= pageCount)
        {
            scroll.DOHorizontalNormalizedPos(1, 0.5f);
            curPageIndex = pageCount;
        }
        else
        {
            scroll.DOHorizontalNormalizedPos(valueArray[index - 1], 0.5f);
            curPageIndex = index;
        }
        // These calls receive the clamped page index.
        UpdateValentineEnter(curPageIndex);
        UpdateGoddessEnter(curPageIndex);
        UpdateFoolEnter(curPageIndex);
    }
    /// <summary>
    /// 获取当前页
    /// </summary>
    /// <returns></returns>
    public int GetCurPage()
    {
        return curPageIndex;
    }

    private bool scrollValueChange = false;
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mouseDownPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {          
            // Without a scroll since the last release, a click does not move the page.
            if (!scrollValueChange) return;
            scrollValueChange = false;

            int lastPageIndex = curPageIndex - 1;
            int nextPageIndex = curPageIndex + 1;
            // A leftward drag moves to the next page: pressing at x 500 and releasing at x 380
            // gives -120, which is below -90.
            if (Input.mousePosition.x - mouseDownPos.x < -90f)
            {
                GoToPage(nextPageIndex);
                UpdateLevelFriendTip(curPageIndex, true);
            }
            else if (Input.mousePosition.x - mouseDownPos.x > 90f)
            {
                GoToPage(lastPageIndex);
                UpdateLevelFriendTip(curPageIndex, true);
            }
            else
            {
                // Drags of 90 pixels or less snap back to the current page.
                GoToPage(curPageIndex);
            }
        }        
    }
    /// <summary>
    /// 刷新关卡好友提示
    /// </summary>
    /// <param name="index"></param>
    private void UpdateLevelFriendTip(int index,bool anima)
    {
        // An index of -1 is ignored.
        if (index == -1)

        {
            return;
        }
        int curLevelFriendPage = FriendsManager.Instance.levelFriendPage;
        // The tip shows only when the displayed page equals the friend manager's levelFriendPage.
        FriendsManager.Instance.ShowLevelFriendIndexTip(index == curLevelFriendPage,anima);
    }
    /// <summary>
    /// 刷新情人节入口
    /// </summary>
    /// <param name="index"></param>
    private void UpdateValentineEnter(int index)
    {
    }
    /// <summary>
    /// 刷新女神节入口
    /// </summary>
    /// <param name="index"></param>
    private void UpdateGoddessEnter(int index)
    {
    }
    /// <summary>
    /// 刷新愚人节入口
    /// </summary>
    /// <param name="index"></param>
    private void UpdateFoolEnter(int index)
    {
        if (index == -1)
        {
            return;
        }
        FoolManager.Instance.ShowFoolEnter(index);
    }
}
