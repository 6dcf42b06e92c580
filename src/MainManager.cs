/*
 * Runs the main screen. A loading spinner shows first. Then, behind a fade-to-black transition,
 * the level map is built and the other managers are initialised in a fixed order. Init finds the
 * nodes under Canvas/Main and instantiates map pages, whose children become pointChildList. InitUi
 * reads the saved level and money from PlayerPrefs, wires the buttons, and marks each map node as
 * passed, current, locked or hidden. Loading ends by calling DelayInit, and StopLoading cuts
 * Loading short and calls DelayInit itself. Other code reaches the singleton through Instance to
 * query level counts, map nodes and entry buttons, or to show or hide the main UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;

public class MainManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so Instance is null until this component has woken; if several exist, the
    /// last one to wake is kept.
    /// </summary>
    private static MainManager instance;
    public static MainManager Instance
    {
        get { return instance; }
    }
    public GameObject pointPage;
    public GameObject pointPageFlip;
    public GameObject pointEnd;

    /// <summary>
    /// One entry per map node, in page order and then sibling order; index i is level i + 1, and
    /// entries from levelCount onward are hidden by InitPointMap.
    /// </summary>
    private List<Transform> pointChildList;//所有地图点

    /// <summary>
    /// Filled in Init from the level table; GetPageCount reads it, so it must be set before
    /// GeneratePointPage runs.
    /// </summary>
    private int levelCount;//总关卡数

    [HideInInspector]
    public Transform mainUi;

    private Button settingEnter;
    private Text levelText;
    private Text moneyText;
    private Transform pointMap;//关卡地图

    private Button touxiangEnter;
    private Button friendsEnter;
    private Button startGameEnter;

    /// <summary>
    /// 是否可以返还体力
    /// </summary>
    [HideInInspector]
    public bool couldReturnPower;

    private void Awake()
    {
        instance = this;
        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;
    }

    private void Start()
    {
        // startMask covers the screen until DelayInit's transition reaches full black.
        GameObject.Find("Canvas").transform.Find("startMask").gameObject.SetActive(true);
        StartCoroutine("Loading");
    }
    IEnumerator Loading()
    {
        yield return null;
        Transform loading= GameObject.Find("Canvas").transform.Find("loading");
        loading.gameObject.SetActive(true);
        // Each 0.5 s loop adds another -45 degrees because the loop type is Incremental, so the
        // spinner turns continuously until DOKill runs in the fade callback.
        loading.DORotate(loading.localEulerAngles + new Vector3(0, 0, -45), 0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Incremental);
        // Loading lasts at least three seconds unless StopLoading stops it.
        yield return new WaitForSeconds(3);
        loading.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(() =>{
            loading.gameObject.SetActive(false);
            loading.DOKill();
        });
        DelayInit();
    }
    public void StopLoading()
    {   
        // Stopping by name only works because Start launched the coroutine with the string
        // overload.
        StopCoroutine("Loading");
        Transform loading = GameObject.Find("Canvas").transform.Find("loading");
        loading.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(() => {
            loading.gameObject.SetActive(false);
            loading.DOKill();
        });
        DelayInit();
    }
    /// <summary>
    /// 延迟初始化
    /// </summary>
    void DelayInit()
    {       
        GameObject startMask = GameObject.Find("Canvas").transform.Find("startMask").gameObject;
        // The setup runs while the mask is fully black, so the rebuild is hidden; startMask is
        // removed at that same moment.
        ShowMask(delegate
        {
            startMask.SetActive(false);
            // Init runs first because it assigns mainUi, which the check at the end of this
            // callback reads.
            Init();
            //聊天管理器初始化
            ChatManager.Instance.Init();
            //结算管理器初始化
            SettleManager.Instance.Init();
            //头像界面管理器初始化
            TouxiangManager.Instance.Init();
            //好友界面管理器初始化
            FriendsManager.Instance.Init();
            //设置界面管理器初始化
            SettingManager.Instance.Init();
            //微视TTSDK，信息流获取
            TTADManager.Instance.InitInfo();
            //小游戏初始化
            MiniManager.Instance.Init();
            MiniManager.Instance.EnterMini();
            //通关宝箱管理器初始化
            TreasureManager.Instance.Init();
            //体力管理器初始化
            PowerManager.Instance.Init();
            //情人节活动初始化
            ValentineManager.Instance.Init();

            //女神节初始化
            GoddessManager.Instance.Init();
            //愚人节初始化
            FoolManager.Instance.Init();

            // The check-in popup opens only if the main UI is still active after all the
            // initialisation calls above.
            if (mainUi.gameObject.activeSelf)
            {
                //第一次进入打开签到面板
                CheckIn.Instance.ShowPop();
            }
        });
    }
    void Init()
    {
        // levelCount must be set before GeneratePointPage, which sizes the page count from it.
        levelCount =GetLevelCount();

        mainUi = GameObject.Find("Canvas").transform.Find("Main");
        settingEnter = mainUi.Find("setting").GetComponent<Button>();        
        levelText= mainUi.Find("level").GetComponent<Text>();
        moneyText = mainUi.Find("gold").Find("count").GetComponent<Text>();
        // Map pages are instantiated under this node inside the scroll content.
        pointMap = mainUi.Find("Scroll").Find("Viewport").Find("Content").Find("pointMap");
        touxiangEnter = mainUi.Find("touxiang").GetComponent<Button>();
        friendsEnter = mainUi.Find("friends").GetComponent<Button>();
        startGameEnter = mainUi.Find("start").GetComponent<Button>();

        //生成关卡页面
        GeneratePointPage();
        // GeneratePointPage runs only here. InitUi can therefore be called again to refresh the
        // screen without creating duplicate pages.
        InitUi();
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void InitUi()
    {        
        // Defaults to level 1 when nothing is saved. A saved level beyond the table is clamped:
        // with 55 levels, a saved 60 shows 55 and makes node 55 current.
        int curLevel = PlayerPrefs.GetInt("level", 1);//当前关卡数
        if (curLevel > GetLevelCount())
        {
            curLevel = GetLevelCount();
        }
        levelText.text = "第 "+curLevel +" 关" ;
        int money = PlayerPrefs.GetInt("money", 0);
        moneyText.text = Conversion.StringUnit(money);

        // Clearing listeners before adding stops repeated InitUi calls from stacking handlers that
        // would fire several times per click.
        settingEnter.onClick.RemoveAllListeners();
        settingEnter.onClick.AddListener(delegate 
        {
            SettingManager.Instance.ButtonClickHaptic();
            SettingManager.Instance.OpenSetting();
        });
        touxiangEnter.onClick.RemoveAllListeners();
        touxiangEnter.onClick.AddListener(delegate 
        {
            SettingManager.Instance.ButtonClickHaptic();
            // curLevel is captured when InitUi runs, so this unlock check uses the level from the
            // last refresh. The avatar screen needs level 3, and the friends screen needs level 2.
            if (curLevel < 3)
            {
                TipPop.GenerateTip("第三关解锁", 0.5f);
                return;
            }
            ShowMask(delegate
            {
                TouxiangManager.Instance.OpenTouxiang();                
            });
        });
        friendsEnter.onClick.RemoveAllListeners();
        friendsEnter.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            if (curLevel < 2)
            {
                TipPop.GenerateTip("第二关解锁", 0.5f);
                return;
            }
            ShowMask(delegate
            {
                FriendsManager.Instance.OpenFriends();     
            });
        });
        startGameEnter.onClick.RemoveAllListeners();
        startGameEnter.onClick.AddListener(delegate
        {
            SettingManager.Instance.ButtonClickHaptic();
            // The mini-game check comes before spending power: when EnterMini returns true, no
            // power is taken on this click.
            if (!MiniManager.Instance.EnterMini())//将小游戏拦截放在这，免止猜能否重复使用三次体力的漏洞
            {
                //没有小游戏再去拿体力
                if(PowerManager.Instance.UsePower(PowerManager.powerPerLevel))
                {
                    // Set only when UsePower succeeded, marking that power was spent for the game
                    // being started.
                    couldReturnPower = true;
                    ChatManager.Instance.StartGame();
                }
                else
                {
                    PowerManager.Instance.OpenPowerPop();
                }
            }
        });

        // Runs as a coroutine because InitPointMap waits one frame before updating the nodes.
        StartCoroutine(InitPointMap(curLevel));
    }

    //生成关卡页面
    private void GeneratePointPage()
    {
        // Even-indexed pages use pointPage and odd-indexed pages use pointPageFlip, so the layout
        // alternates.
        pointChildList = new List<Transform>();
        int pageCount = GetPageCount();
        for (int i = 0; i < pageCount; i++)
        {
            bool isFlip = (i % 2 == 1);
            Transform page = null;
            if (isFlip)
            {
                page = Instantiate(pointPageFlip, pointMap).transform;
            }
            else
            {
                page = Instantiate(pointPage, pointMap).transform;
            }
            // Page i is shifted 750 units right per index; for example, the third page (i = 2)
            // sits 1500 units over.
            page.localPosition += Vector3.right * i * 750;
            // Level numbers follow the page order, then the prefab's child order.
            for (int j = 0; j < page.childCount; j++)
            {
                Transform child = page.GetChild(j);
                pointChildList.Add(child);

            }
            // On the last page, the final level's node is replaced by a pointEnd instance that
            // takes its position, scale and sibling index. The list slot is updated too, so index
            // levelCount - 1 refers to the end node.
            if (i == pageCount - 1)
            {
                Transform endChild = Instantiate(pointEnd, page).transform;
                Transform targetChild = pointChildList[levelCount - 1];
                endChild.localPosition = targetChild.localPosition;
                endChild.localScale = targetChild.localScale;
                endChild.SetSiblingIndex(targetChild.GetSiblingIndex());
                Destroy(targetChild.gameObject);
                pointChildList[levelCount - 1] = endChild;
            }
        }
    }
    IEnumerator InitPointMap(int level)
    {
        // The scroll view uses this interim position and size for one frame; the final values are
        // applied once the nodes are updated.
        mainUi.Find("Scroll").localPosition = new Vector3(0, 133, 0);
        mainUi.Find("Scroll").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 802.38f);
        yield return null;
        // Converted to a zero-based index. For level 5, nodes 0 to 3 are passed, node 4 is
        // current, and nodes 5 up to levelCount - 1 are locked.
        level--;
        //已过会卡
        for (int i = 0; i < level; i++)
        {
            Transform child = pointChildList[i];
            Transform passed = child.Find("passed");
            Transform current = child.Find("current");
            Transform normal = child.Find("normal");
            Transform special = child.Find("special");
            passed.gameObject.SetActive(true);
            current.gameObject.SetActive(false);
            normal.gameObject.SetActive(false);
            if (special != null) special.gameObject.SetActive(false);
            // Kills any pulse tween left on this node from an earlier refresh in which it was the
            // current level.
            current.DOKill();

            passed.Find("Text").GetComponent<Text>().text = (i + 1).ToString();

            Button btn = passed.GetComponent<Button>();
            // Copies i because a for loop shares one variable across iterations; capturing i
            // directly would give every button the final value.
            int index = i;
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate 
            {
                SettingManager.Instance.ButtonClickHaptic();
                ChatManager.Instance.StartGame_Restart(index + 1);
            });
        }
        //当前会卡
        for (int i = level; i < level + 1; i++)
        {
            Transform child = pointChildList[i];
            Transform passed = child.Find("passed");
            Transform current = child.Find("current");
            Transform normal = child.Find("normal");
            Transform special = child.Find("special");
            passed.gameObject.SetActive(false);
            current.gameObject.SetActive(true);
            normal.gameObject.SetActive(false);
            if(special!=null)   special.gameObject.SetActive(false);
            current.DOKill();
            // The scale is reset before the yoyo tween so the pulse always runs from 1 to 1.5,
            // even if a previous tween was cut off mid-scale.
            current.localScale = Vector3.one;
            current.DOScale(Vector3.one * 1.5f, 0.5f).SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo);
            current.Find("Text").GetComponent<Text>().text = (i + 1).ToString();

            Button btn = current.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate
            {
                //点击时使用
                startGameEnter.onClick.Invoke();
            });
        }
        //未过会卡
        for (int i = level + 1; i < levelCount; i++)
        {
            Transform child = pointChildList[i];
            Transform passed = child.Find("passed");
            Transform current = child.Find("current");
            Transform normal = child.Find("normal");
            Transform special = child.Find("special");
            passed.gameObject.SetActive(false);
            current.gameObject.SetActive(false);
            normal.gameObject.SetActive(true);
            // Nodes that have a special child show it in place of normal; normal still gets its
            // number and a locked-tip handler.
            if (special != null) {
                normal.gameObject.SetActive(false);
                special.gameObject.SetActive(true);
            }

            normal.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
            Button btn = normal.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate
            {
                TipPop.GenerateTip("关卡未解锁", 0.5f);
            });
        }
        //未开放会卡
        for (int i = levelCount; i < pointChildList.Count; i++)
        {
            // Spare nodes on the last page beyond the level count are hidden. For example, with 25
            // levels and 11 nodes per page, indices 25 to 32 are hidden.
            pointChildList[i].gameObject.SetActive(false);
        }
        // Receives the zero-based index of the current level.
        CalculatePath.Instance.DrawLine(level);
        mainUi.Find("Scroll").localPosition = new Vector3(0, 82.4f, 0);
        mainUi.Find("Scroll").GetComponent<RectTransform>().sizeDelta = new Vector2(750, 701.2f);
    }

    /// <summary>
    /// 获取总关卡数量
    /// </summary>
    public int GetLevelCount()
    {
        return ExcelReader.Instance.levelContent.Length;
    }
    /// <summary>
    /// 获取情人节总挑战关卡数
    /// </summary>
    /// <returns></returns>
    public int GetValentineLevelCount()
    {
        return ExcelReader.Instance.levelContentValentine.Length;
    }
    /// <summary>
    /// 获取女神节总挑战关卡数
    /// </summary>
    /// <returns></returns>
    public int GetGoddessLevelCount()
    {
        return ExcelReader.Instance.levelContentGoddess.Length;
    }
    /// <summary>
    /// 获取愚人节总挑战关卡数
    /// </summary>
    /// <returns></returns>
    public int GetFoolLevelCount()
    {
        return ExcelReader.Instance.levelContentFool.Length;
    }
    /// <summary>
    /// 获取总页数
    /// </summary>
    /// <returns></returns>
    public int GetPageCount()
    {
        // Rounds up in groups of 11: 25 levels gives 2 pages with a remainder of 3, so 3 pages; 22
        // levels gives exactly 2.
        int pageCount = levelCount / 11;
        if (levelCount % 11 > 0) pageCount++;
        return pageCount;
    }
    /// <summary>
    /// 获取关卡节点
    /// </summary>
    /// <param name="index">关卡数-1</param>
    /// <returns></returns>
    public Transform GetPointChild(int index)
    {
        // Expects the level minus one, and is valid only after Init has built the list.
        return pointChildList[index];
    }

    public void ShowMain()
    {
        mainUi.gameObject.SetActive(true);
        MoneyManager.Instance.UpdateMoney();
    }
    public void HideMain()
    {
        mainUi.gameObject.SetActive(false);
    }
    public void ShowScroll()
    {
        mainUi.Find("Scroll").gameObject.SetActive(true);
    }
    public void HideScroll()
    {
        mainUi.Find("Scroll").gameObject.SetActive(false);
    }
    /// <summary>
    /// 转场处理
    /// </summary>
    /// <param name="action"></param>
    public void ShowMask(UnityAction action)
    {
        // The mask fades to black in 0.5 s, runs the action at full black, then fades out in
        // another 0.5 s and deactivates itself. A null action just plays the transition.
        Image loadImage = GameObject.Find("Canvas").transform.Find("mask").GetComponent<Image>();
        loadImage.gameObject.SetActive(true);
        loadImage.color = new Color(0, 0, 0, 0);
        loadImage.DOColor(new Color(0, 0, 0, 1), 0.5f).OnComplete(delegate 
        {
            if (action != null)
                action();
            loadImage.DOFade(0, 0.5f).OnComplete(delegate
            {
                loadImage.gameObject.SetActive(false);
            });
        });
    }
    /// <summary>
    /// 获取主界面入口
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Transform GetMainTrans(string name)
    {
        // Any name other than these three returns null.
        if (name == "friends")
        {
            return friendsEnter.transform;
        }
        else if (name == "touxiang")
        {
            return touxiangEnter.transform;
        }
        else if (name == "startGame")
        {
            return startGameEnter.transform;
        }
        return null;
    }

}
