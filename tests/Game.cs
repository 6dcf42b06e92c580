using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game built as the start builds it, on fresh PlayerPrefs, driven through the player.
/// </summary>
internal static class Game
{
    /// <summary>
    /// Clears PlayerPrefs, lets setup save what the test needs, builds the scene and runs 5 s.
    /// </summary>
    public static void Launch(System.Action setup = null)
    {
        PlayerPrefs.DeleteAll();
        if (setup != null) setup();
        Program.Build();
        Player.Wait(5);
    }

    public static MainMapScroll Scroll
    {
        get { return Player.Find("Canvas/Main/Scroll").GetComponent<MainMapScroll>(); }
    }

    public static string Text(string path)
    {
        return Player.Find(path).GetComponent<Text>().text;
    }

    public static bool Shown(string path)
    {
        GameObject go = Player.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static void Click(string path, float wait = 1)
    {
        Assert.True(Player.Click(path), path);
        Player.Wait(wait);
    }
}
