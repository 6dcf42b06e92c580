/*
 * Stands in for a Unity scene at startup: Main builds the object tree, then passes console input
 * to Player.Run. Build hides the pop-up panels, makes two inactive template pages of eleven level
 * points plus an end point, and attaches all the listed manager components to one Manager object.
 * The managers are attached before any of their Instance properties are read, because each one
 * sets its static instance in Awake. The page and sprite fields are filled only after that loop.
 */
using UnityEngine;

/// <summary>
/// 启动：代替 Unity 场景搭好管理器、地图和面板，再运行播放器读取输入的命令
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Build has to finish before Player.Run starts reading input.
        Build();
        Player.Run(System.Console.In);
    }

    /// <summary>
    /// 搭建场景：一开始隐藏的面板、地图滚动、关卡点预制体、挂着所有管理器的 Manager
    /// </summary>
    public static void Build()
    {
        Player.Reset();
        Transform canvas = GameObject.Find("Canvas").transform;
        // Several managers later fetch MainMapScroll from Main/Scroll, so it has to exist on that
        // object.
        canvas.Find("Main").Find("Scroll").gameObject.AddComponent<MainMapScroll>();
        canvas.Find("Main").Find("friendTip").gameObject.AddComponent<UnityEngine.UI.Text>().text = "好友";
        // Each name must match a direct child of Canvas. Transform.Find returns null for a missing
        // child, and SetActive on it would throw.
        string[] hidden = { "startMask", "loading", "mask", "Settle", "Setting", "Rate", "CheckIn", "Guide", "Touxiang", "Friends", "Chat", "PowerPop", "Mini" };
        foreach (string panel in hidden)
        {
            canvas.Find(panel).gameObject.SetActive(false);
        }

        Transform prefabs = new GameObject("Prefabs").transform;
        // The container is inactive, so the template pages and the end point under it stay hidden.
        prefabs.gameObject.SetActive(false);
        GameObject pointPage = new GameObject("pointPage");
        GameObject pointPageFlip = new GameObject("pointPageFlip");
        pointPage.transform.SetParent(prefabs);
        pointPageFlip.transform.SetParent(prefabs);
        for (int i = 0; i < 11; i++)
        {
            // 一页 11 个点，在 750 宽内蜿蜒排开；翻转页左右镜像
            float x = -300 + 60 * i;
            // Worked values: i = 0 gives (-300, 0), i = 1 gives (-240, about 139.8), i = 10 gives
            // (300, about -80.4). x steps by 60.
            float y = 150 * (float)System.Math.Sin(i * 1.2);
            MakePoint("point" + (i + 1), pointPage.transform, new Vector3(x, y, 0));
            // The flip page gets the same point names at mirrored x.
            MakePoint("point" + (i + 1), pointPageFlip.transform, new Vector3(-x, y, 0));
        }
        GameObject pointEnd = MakePoint("pointEnd", prefabs, Vector3.zero);

        GameObject manager = new GameObject("Manager");
        System.Type[] managers =
        {
            typeof(ExcelReader), typeof(MainManager), typeof(SettleManager), typeof(ChatManager), typeof(TouxiangManager),
            typeof(FriendsManager), typeof(SettingManager), typeof(TTADManager), typeof(MiniManager), typeof(TreasureManager),
            typeof(PowerManager), typeof(ValentineManager), typeof(GoddessManager), typeof(FoolManager), typeof(CheckIn),
            typeof(GuideManager), typeof(MoneyManager), typeof(CalculatePath), typeof(FullAdTime), typeof(FlyGold)
        };
        foreach (System.Type type in managers)
        {
            // AddComponent on an active object runs Awake at once. So ExcelReader, listed first,
            // has loaded its tables before the rest are added.
            manager.AddComponent(type);
        }
        // These assignments rely on MainManager.Awake having set Instance during the loop above.
        MainManager.Instance.pointPage = pointPage;
        MainManager.Instance.pointPageFlip = pointPageFlip;
        MainManager.Instance.pointEnd = pointEnd;
        TouxiangManager.Instance.levelSprites = new Sprite[9];
        for (int i = 0; i < 9; i++)
        {
            // Loads Resources paths Touxiang/level1 to Touxiang/level9. Resources.Load yields null
            // for a missing asset rather than throwing.
            TouxiangManager.Instance.levelSprites[i] = Resources.Load<Sprite>("Touxiang/level" + (i + 1));
        }
    }

    /// <summary>
    /// 关卡点：passed、current、normal 三种状态，各带一个 Text
    /// </summary>
    private static GameObject MakePoint(string name, Transform parent, Vector3 position)
    {
        GameObject point = new GameObject(name);
        point.transform.SetParent(parent);
        // The position is local, so it is relative to the page the point is placed under.
        point.transform.localPosition = position;
        foreach (string state in new string[] { "passed", "current", "normal" })
        {
            GameObject stateObject = new GameObject(state);
            stateObject.transform.SetParent(point.transform);
            GameObject text = new GameObject("Text");
            text.transform.SetParent(stateObject.transform);
            text.AddComponent<UnityEngine.UI.Text>();
        }
        return point;
    }
}
