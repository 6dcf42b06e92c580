/*
 * Checks the main screen just after launch: the level label, money in 万 units, each map node's
 * state and the page the map opens on, for default and saved levels.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    private static bool Shown(int level, string state)
    {
        // Level n is child n-1 of the point map; the node must be active in the hierarchy and its
        // state child active itself.
        Transform node = MainManager.Instance.GetPointChild(level - 1);
        return node.gameObject.activeInHierarchy && node.Find(state).gameObject.activeSelf;
    }

    [Fact]
    public void MainScreenShowsLevelMoneyAndMap()
    {
        Game.Launch(() => PlayerPrefs.SetInt("money", 12345));
        Assert.Contains("Canvas/Main/level = 第 1 关", Player.Show());
        Assert.Equal("1.2万", Game.Text("Canvas/Main/gold/count"));
        Assert.True(Shown(1, "current"));
        Assert.True(Shown(2, "normal"));
        // The 23rd child is the end node, and nodes 24 to 33 stay hidden with the default table.
        Assert.Equal("pointEnd", MainManager.Instance.GetPointChild(22).name);
        Assert.True(Shown(23, "normal"));
        for (int i = 24; i <= 33; i++)
        {
            Assert.False(MainManager.Instance.GetPointChild(i - 1).gameObject.activeInHierarchy);
        }
        Assert.Equal(1, Game.Scroll.GetCurPage());
    }

    [Fact]
    public void SavedLevelOpensOnItsPage()
    {
        Game.Launch(() => PlayerPrefs.SetInt("level", 12));
        Assert.Equal(2, Game.Scroll.GetCurPage());
        for (int i = 1; i <= 11; i++)
        {
            Assert.True(Shown(i, "passed"));
        }
        Assert.True(Shown(12, "current"));
    }

    [Fact]
    public void SavedLevelPastTheTotalIsClamped()
    {
        Game.Launch(() => PlayerPrefs.SetInt("level", 30));
        // Level 30 is clamped to the last level, 23, which sits on page 3.
        Assert.Equal("第 23 关", Game.Text("Canvas/Main/level"));
        Assert.True(Shown(22, "passed"));
        Assert.True(Shown(23, "current"));
        Assert.Equal(3, Game.Scroll.GetCurPage());
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(11, 1)]
    [InlineData(12, 2)]
    public void PageCountRoundsUp(int levels, int pages)
    {
        PlayerPrefs.DeleteAll();
        Program.Build();
        // The table is swapped after Build and before the wait; the cases fit 11 levels a page,
        // e.g. 12 levels give 2 pages.
        ExcelReader.Instance.levelContent = new string[levels][];
        Player.Wait(5);
        Assert.Equal(pages, MainManager.Instance.GetPageCount());
    }

    [Fact]
    public void StringUnitCountsWanFrom10000()
    {
        Assert.Equal("9999", Conversion.StringUnit(9999));
        Assert.Equal("1万", Conversion.StringUnit(10000));
        // 12345 / 10000 = 1.2345 shows as 1.2万, while 10000 shows as 1万 without a decimal.
        Assert.Equal("1.2万", Conversion.StringUnit(12345));
    }
}
