/*
 * Covers the main screen's side features: haptics in settings, the level locks on friends and
 * avatars, the daily check-in, the chest and the map's friend tip; a second launch or
 * Program.Build shows how saved state carries over.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainScreenTests
{
    [Fact]
    public void HapticOffStopsTheVibration()
    {
        Game.Launch();
        // Vibration is checked through the vibrate line written to the console, so standard output
        // is swapped for a buffer and put back at the end.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Game.Click("Canvas/Main/setting");
        Assert.Contains("Canvas/Setting/haptic [button] = 震动：开", Player.Show());
        Assert.Contains("vibrate", output.ToString());
        Game.Click("Canvas/Setting/haptic");
        Assert.Equal("震动：关", Game.Text("Canvas/Setting/haptic"));
        Game.Click("Canvas/Setting/close");
        // Emptying the buffer limits the last check to the second opening of settings.
        output.GetStringBuilder().Clear();
        Game.Click("Canvas/Main/setting");
        Assert.DoesNotContain("vibrate", output.ToString());
        Console.SetOut(console);
    }

    [Fact]
    public void FriendsAndAvatarsOpenAtTheirLevels()
    {
        Game.Launch();
        // At level 1 both buttons give a tip instead of opening: friends open at level 2 and
        // avatars at level 3.
        Game.Click("Canvas/Main/friends", 0.1f);
        Game.Click("Canvas/Main/touxiang", 0.1f);
        Assert.Contains("Canvas/tip = 第二关解锁", Player.Show());
        Assert.Contains("Canvas/tip = 第三关解锁", Player.Show());
        Assert.False(Game.Shown("Canvas/Friends"));

        Game.Launch(() => PlayerPrefs.SetInt("level", 3));
        Game.Click("Canvas/Main/friends");
        Assert.False(Game.Shown("Canvas/Main"));
        Assert.Equal("小美（未解锁）", Game.Text("Canvas/Friends/list/小美"));
        Game.Click("Canvas/Friends/close");
        Game.Click("Canvas/Main/touxiang");
        Assert.Equal("未解锁", Game.Text("Canvas/Touxiang/level/1"));
        Game.Click("Canvas/Touxiang/close");
        Assert.True(Game.Shown("Canvas/Main"));
    }

    [Fact]
    public void CheckInShowsOnceADayAndPays()
    {
        Game.Launch();
        Assert.Equal("第 1 天", Game.Text("Canvas/CheckIn/day"));
        Game.Click("Canvas/CheckIn/claim");
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.False(Game.Shown("Canvas/CheckIn"));

        // Building again without clearing PlayerPrefs stands for a second start: the panel stays
        // hidden and NewDay is 0.
        Program.Build();
        Player.Wait(5);
        Assert.False(Game.Shown("Canvas/CheckIn"));
        Assert.Equal(0, PlayerPrefs.GetInt("NewDay"));
    }

    [Fact]
    public void ChestPaysAtFiveAndTipsBelow()
    {
        Game.Launch(() => PlayerPrefs.SetInt("treasureFillCount", 3));
        Game.Click("Canvas/Main/treasure", 0.1f);
        // A fill count of 3 of 5 leaves 2 levels to go.
        Assert.Contains("Canvas/tip = 再通关 2 关可领取", Player.Show());

        Game.Launch(() => PlayerPrefs.SetInt("treasureFillCount", 6));
        Assert.Equal("5/5", Game.Text("Canvas/Main/treasure/count"));
        Game.Click("Canvas/Main/treasure");
        Assert.Equal(100, PlayerPrefs.GetInt("money"));
        // A count of 6 shows capped as 5/5; claiming pays 100 and leaves 6 - 5 = 1.
        Assert.Equal("1/5", Game.Text("Canvas/Main/treasure/count"));
    }

    [Fact]
    public void FriendTipFollowsThePageOfTheFirstLockedFriend()
    {
        Game.Launch();
        Assert.True(Game.Shown("Canvas/Main/friendTip"));
        Player.Drag("Canvas/Main/Scroll", -200);
        Assert.Equal(2, Game.Scroll.GetCurPage());
        Assert.False(Game.Shown("Canvas/Main/friendTip"));

        Game.Launch(() =>
        {
            PlayerPrefs.SetInt("unlock_小美", 1);
            PlayerPrefs.SetInt("unlock_阿杰", 1);
        });
        // With the first two friends unlocked, the first locked one sits on page 2, so the tip
        // shows there and not on page 1.
        Assert.Equal(2, FriendsManager.Instance.levelFriendPage);
        Assert.False(Game.Shown("Canvas/Main/friendTip"));
        Player.Drag("Canvas/Main/Scroll", -200);
        Assert.True(Game.Shown("Canvas/Main/friendTip"));
    }
}
