/*
 * Drives the festival event entries through the player: each test launches, opens an event from
 * the main map, answers with option1 and checks where the win's claim leads, with saved keys
 * written in the setup callback before the scene is built.
 */
using UnityEngine;
using Xunit;

public class EventTests
{
    [Fact]
    public void EventWinStartsTheNextEventLevel()
    {
        Game.Launch();
        Game.Click("Canvas/Main/valentine");
        Assert.Equal("情人节 第 1 关", Game.Text("Canvas/Chat/title"));
        Game.Click("Canvas/Chat/option1", 1.2f);
        Game.Click("Canvas/Settle/Success/pointer/back");
        Assert.Equal("情人节 第 2 关", Game.Text("Canvas/Chat/title"));
        // One cleared level of twelve shows as 1/12.
        Assert.Equal("1/12", Game.Text("Canvas/Main/valentine/count"));
    }

    [Fact]
    public void ClearingTheLastLevelUnlocksTheAvatarAndHidesTheEntry()
    {
        // Level 8 is the last goddess level here: clearing it must unlock avatar 5_1 and hide the
        // entry.
        Game.Launch(() => PlayerPrefs.SetInt("goddessLevel", 8));
        Game.Click("Canvas/Main/goddess");
        Assert.Equal("女神节 第 8 关", Game.Text("Canvas/Chat/title"));
        Game.Click("Canvas/Chat/option1", 1.2f);
        Game.Click("Canvas/Settle/Success/pointer/back");
        Assert.Equal(1, PlayerPrefs.GetInt("unlockTouxiang5_1"));
        Assert.True(Game.Shown("Canvas/Main"));
        Assert.False(Game.Shown("Canvas/Main/goddess"));
        Assert.False(Game.Shown("Canvas/Chat"));
    }

    [Fact]
    public void FoolEntryShowsOnPageOneOnly()
    {
        Game.Launch();
        Assert.True(Game.Shown("Canvas/Main/fool"));
        Player.Drag("Canvas/Main/Scroll", -200);
        Assert.False(Game.Shown("Canvas/Main/fool"));
        Player.Drag("Canvas/Main/Scroll", 200);
        Assert.True(Game.Shown("Canvas/Main/fool"));
    }

    [Fact]
    public void MapBackFromAnEventDoesNotStickToTheNextLevel()
    {
        Game.Launch(() =>
        {
            PlayerPrefs.SetInt("level", 7);
            PlayerPrefs.SetInt("unlock_小美", 1);
            PlayerPrefs.SetInt("unlock_阿杰", 1);
        });
        // A fresh launch shows the check-in panel; it is claimed before the event entry is
        // clicked.
        Game.Click("Canvas/CheckIn/claim");
        Game.Click("Canvas/Main/valentine");
        Game.Click("Canvas/Chat/option1", 1.2f);
        // Settle/back leaves the event win; the next normal win must then lead to main level 8,
        // not to an event level.
        Game.Click("Canvas/Settle/back");
        Assert.True(Game.Shown("Canvas/Main"));
        Game.Click("Canvas/Main/start");
        Game.Click("Canvas/Chat/option1", 1.2f);
        Game.Click("Canvas/Settle/Success/pointer/back");
        Assert.Equal("第 8 关", Game.Text("Canvas/Chat/title"));
    }
}
