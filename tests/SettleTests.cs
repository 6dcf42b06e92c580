/*
 * Exercises the settle screen after a win or loss. WinLevel launches with the setup, starts the
 * level and answers option1, then waits the given time, which the pointer test varies.
 */
using UnityEngine;
using Xunit;

public class SettleTests
{
    private const string Success = "Canvas/Settle/Success/";

    private static void WinLevel(System.Action setup, float wait = 1.2f)
    {
        Game.Launch(setup);
        Game.Click("Canvas/Main/start");
        Game.Click("Canvas/Chat/option1", wait);
    }

    [Theory]
    [InlineData(0.5f, 5)]
    [InlineData(0.65f, 4)]
    [InlineData(0.75f, 3)]
    [InlineData(0.95f, 2)]
    public void PointerAdPaysTheNeedlesRate(float wait, int rate)
    {
        // The wait after the right answer sets the needle's rate: 0.75 s gives 3, so the reward
        // reads 30 and money goes from 0 to 30.
        WinLevel(null, wait);
        Game.Click(Success + "pointer/ad", 1.1f);
        Assert.Equal((rate * 10).ToString(), Game.Text(Success + "pointer/reward/count"));
        Game.Click(Success + "pointer/claim");
        Assert.Equal(rate * 10, PlayerPrefs.GetInt("money"));
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void FullBarUnlocksTheAvatarOrMovesTheSlotOn()
    {
        WinLevel(() =>
        {
            PlayerPrefs.SetFloat("settlePercent", 0.9f);
            PlayerPrefs.SetInt("FriendsGuide1", 1);
        });
        // At 0.9 the win fills the bar; claiming unlocks avatar 1, opens the avatar screen, moves
        // the slot to 2 and resets the percent to 0.
        Game.Click(Success + "unlock/claim", 1.1f);
        Game.Click(Success + "unlockFinish/claim");
        Assert.True(Game.Shown("Canvas/Touxiang"));
        Assert.Equal("已解锁", Game.Text("Canvas/Touxiang/level/1"));
        Assert.Equal(2, PlayerPrefs.GetInt("settleTouxiangIndex"));
        Assert.Equal(0, PlayerPrefs.GetFloat("settlePercent"));

        WinLevel(() =>
        {
            PlayerPrefs.SetFloat("settlePercent", 0.9f);
            PlayerPrefs.SetInt("settleTouxiangIndex", 9);
            PlayerPrefs.SetInt("unlockTouxiang3_9", 1);
        });
        // With slot 9 already unlocked, declining moves the slot to 2 and leaves avatar 3_1
        // locked.
        Game.Click(Success + "unlock/back");
        Assert.Equal(2, PlayerPrefs.GetInt("settleTouxiangIndex"));
        Assert.Equal(0, PlayerPrefs.GetInt("unlockTouxiang3_1"));
    }

    [Fact]
    public void FriendCardAdUnlocksTheFriendAndOpensItsChat()
    {
        WinLevel(() =>
        {
            PlayerPrefs.SetInt("level", 4);
            PlayerPrefs.SetInt("levelPassCount", 1);
        });
        Assert.Equal("小美", Game.Text(Success + "friendCell/name"));
        // Level 4 with one pass counted puts friend card 小美 on the screen; its ad advances to
        // level 5, unlocks the friend and opens the friend's chat with no reply options.
        Game.Click(Success + "friendCell/btn/unlock", 1.7f);
        Assert.Equal(5, PlayerPrefs.GetInt("level"));
        Assert.Equal(1, PlayerPrefs.GetInt("unlock_小美"));
        Assert.Equal("小美", Game.Text("Canvas/Chat/title"));
        Assert.False(Game.Shown("Canvas/Chat/option1"));
        Game.Click("Canvas/Chat/back");
        Assert.True(Game.Shown("Canvas/Main"));
    }

    [Theory]
    [InlineData(30, "0", 30)]
    [InlineData(0, "100", 100)]
    public void FailAdCancelsTheLossOrPays(int money, string shown, int after)
    {
        Game.Launch(() => PlayerPrefs.SetInt("money", money));
        Game.Click("Canvas/Main/start");
        Game.Click("Canvas/Chat/option2");
        // From 30 the wrong reply's loss of 20 is cancelled, showing 0 and keeping 30; from 0 the
        // ad pays 100. It also returns the 10 stamina spent on start.
        Game.Click("Canvas/Settle/Fail/claim", 1.1f);
        Assert.Equal(shown, Game.Text("Canvas/Settle/Fail/reward/count"));
        Assert.Equal(100, PlayerPrefs.GetInt("power"));
        Game.Click("Canvas/Settle/Fail/back2");
        Assert.Equal(after, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void InterstitialOnTheThirdSettleLeadsOn()
    {
        WinLevel(() =>
        {
            PlayerPrefs.SetInt("runCount", 2);
            PlayerPrefs.SetInt("FriendsGuide1", 1);
        });
        // runCount 2 makes this the third settle: 0.5 s after back the level is still 1, and only
        // after a further 1.2 s does it reach 2, with runCount reset to 0.
        Game.Click(Success + "pointer/back", 0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("level", 1));
        Player.Wait(1.2f);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal(0, PlayerPrefs.GetInt("runCount"));
        Assert.Equal("第 2 关", Game.Text("Canvas/Chat/title"));
    }

    [Fact]
    public void PowerPopAdFillsTheStamina()
    {
        Game.Launch(() => PlayerPrefs.SetInt("power", 5));
        // Power 5 is below the 10 a start costs, so the stamina pop-up opens instead of the chat.
        Game.Click("Canvas/Main/start");
        Assert.True(Game.Shown("Canvas/PowerPop"));
        Assert.False(Game.Shown("Canvas/Chat"));
        Game.Click("Canvas/PowerPop/ad", 1.1f);
        Assert.Equal(100, PlayerPrefs.GetInt("power"));
        Assert.False(Game.Shown("Canvas/PowerPop"));
    }
}
