/*
 * Plays single main-line levels through the player and checks the saved level, money and power
 * after each outcome; StartLevel launches, presses start and confirms the chat title names the
 * saved level, 1 when none is saved.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    private static void StartLevel(System.Action setup = null)
    {
        Game.Launch(setup);
        Game.Click("Canvas/Main/start");
        Assert.Equal("第 " + PlayerPrefs.GetInt("level", 1) + " 关", Game.Text("Canvas/Chat/title"));
    }

    [Fact]
    public void RightReplyWinsAndClaimAdvances()
    {
        StartLevel();
        Assert.Equal("在的，你说", Game.Text("Canvas/Chat/option1/Text"));
        Game.Click("Canvas/Chat/option1", 1.2f);
        Assert.True(Game.Shown("Canvas/Settle/Success"));
        Game.Click("Canvas/Settle/Success/pointer/back");
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        // From a fresh save, a win claimed with the plain back button pays 10.
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        Assert.Equal("第 2 关", Game.Text("Canvas/Main/level"));
    }

    [Fact]
    public void WrongReplyFailsCostsAndRetries()
    {
        StartLevel(() => PlayerPrefs.SetInt("money", 30));
        Game.Click("Canvas/Chat/option2");
        Assert.True(Game.Shown("Canvas/Settle/Fail"));
        // The wrong reply costs 20: 30 falls to 10, and the level stays 1 for the retry.
        Assert.Equal(10, PlayerPrefs.GetInt("money"));
        Game.Click("Canvas/Settle/Fail/back");
        Assert.False(Game.Shown("Canvas/Settle"));
        Assert.Equal("第 1 关", Game.Text("Canvas/Chat/title"));
        Assert.Equal(1, PlayerPrefs.GetInt("level", 1));
    }

    [Fact]
    public void BackRefundsTheStaminaSpent()
    {
        StartLevel();
        // Starting spends 10 of 100 stamina, shown as 90%; leaving the chat refunds it.
        Assert.Equal("90%", Game.Text("Canvas/Main/power/count"));
        Game.Click("Canvas/Chat/back");
        Assert.Equal(100, PlayerPrefs.GetInt("power"));
        Assert.True(Game.Shown("Canvas/Main"));
        Assert.False(Game.Shown("Canvas/Chat"));
    }

    [Fact]
    public void PassedNodeReplaysWithoutChangingTheLevel()
    {
        Game.Launch(() => PlayerPrefs.SetInt("level", 3));
        Game.Click("Canvas/Main/Scroll/Viewport/Content/pointMap/pointPage/point2/passed");
        Assert.Equal("第 2 关", Game.Text("Canvas/Chat/title"));
        Game.Click("Canvas/Chat/option1", 0.1f);
        // Replaying a passed node shows a tip instead of the settle screen, keeps level 3 and
        // spends no stamina.
        Assert.Contains("Canvas/tip = 回答正确", Player.Show());
        Assert.False(Game.Shown("Canvas/Settle"));
        Assert.True(Game.Shown("Canvas/Main"));
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
        Assert.Equal(100, PlayerPrefs.GetInt("power", 100));
    }

    [Fact]
    public void MiniGameFollowsLevelFiveAndTakesOverTheStartButton()
    {
        // The seed is set to 1 before this draw and before each click that opens the mini game, so
        // the test's prize matches the game's draw.
        Random.InitState(1);
        int prize = Random.Range(1, 4);
        StartLevel(() => PlayerPrefs.SetInt("level", 5));
        Game.Click("Canvas/Chat/option1", 1.2f);
        Random.InitState(1);
        Game.Click("Canvas/Settle/Success/pointer/back");
        Assert.True(Game.Shown("Canvas/Mini"));
        Assert.Equal(5, PlayerPrefs.GetInt("level"));
        // prize % 3 + 1 is the next box round for prizes 1 to 3, e.g. 3 gives box 1, so this pick
        // misses.
        Game.Click("Canvas/Mini/box" + (prize % 3 + 1));
        Assert.True(Game.Shown("Canvas/Settle/Fail"));

        Game.Click("Canvas/Settle/back");
        Assert.Equal(5, PlayerPrefs.GetInt("level"));
        Random.InitState(1);
        // While level 5's mini game is unfinished, start opens it directly and spends 10 stamina.
        Game.Click("Canvas/Main/start");
        Assert.True(Game.Shown("Canvas/Mini"));
        Assert.Equal(90, PlayerPrefs.GetInt("power"));
        Game.Click("Canvas/Mini/box" + prize, 1.2f);
        Game.Click("Canvas/Settle/Success/normal/claim", 1.2f);
        Assert.Equal(6, PlayerPrefs.GetInt("level"));
    }
}
