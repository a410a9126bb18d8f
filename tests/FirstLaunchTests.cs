/*
 * Checks that a launch on a fresh prefs file seeds the coin balance and item prices, and that a
 * second launch on the same file keeps the values the player had changed.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FirstLaunchTests
{
    static void Launch()
    {
        Engine.Reset();
        new GameObject("start").AddComponent<start>();
        Engine.Frame();
    }

    [Fact]
    public void FirstLaunchGivesCoinsOnceAndKeepsPaidPrices()
    {
        Engine.PrefsPath = Path.GetTempFileName();
        Launch();
        Assert.Equal(3000, PlayerPrefs.GetInt("money"));
        Assert.Equal(85000, PlayerPrefs.GetInt("BUYCARS4"));
        Assert.Equal(72000, PlayerPrefs.GetInt("BUYMAPS10"));

        // The changes are saved before relaunching, so the second launch reads them back from the
        // same file.
        PlayerPrefs.SetInt("money", 500);
        PlayerPrefs.SetInt("BUYCARS1", 0);
        PlayerPrefs.Save();
        Launch();
        Assert.Equal(500, PlayerPrefs.GetInt("money"));
        Assert.Equal(0, PlayerPrefs.GetInt("BUYCARS1"));
        Assert.Equal(1000, PlayerPrefs.GetInt("BUYCARS0"));
    }
}
