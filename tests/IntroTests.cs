/*
 * Checks the start scene: the intro video, the tutorial offer shown on the first tap and its two
 * choices, the language taken from the UI culture, and the menu and in-game music. Relaunch reuses
 * the prefs file, so the tests can see that a closed tutorial is remembered.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class IntroTests
{
    [Fact]
    public void FirstLaunchOffersTheTutorialAndClosingItOpensTheMenuFromThenOn()
    {
        Game game = Play.NewGame();
        game.Command("wait 1");
        Assert.True(GameObject.Find("VideoLoad").GetComponent<VideoPlayer>().isPlaying);
        // The tutorial offer does not appear while the video plays; it waits for a tap.
        Assert.Null(GameObject.Find("TutorialPanel"));

        game.Command("tap");
        game.Command("wait 0.5");
        Assert.Equal("Welcome! Shall we learn to drive first?", Play.Text("baseText"));

        game.Command("click CloseTutorial");
        Assert.Equal("start", SceneManager.GetActiveScene().name);
        Assert.True(VideoLoad.TutorialPassed);

        // With the same prefs file and the tutorial passed, a tap no longer shows the offer and
        // the game stays in the start scene.
        game = Play.Relaunch();
        game.Command("tap");
        game.Command("wait 0.5");
        Assert.Equal("start", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StartTutorialTakesTheFifthCarToLevelFive()
    {
        Game game = Play.NewGame();
        game.Command("tap");
        game.Command("wait 0.5");
        game.Command("click StartTutorial");
        // Starting the tutorial saves car index 4, the fifth car, and queues level 5 through the
        // loading scene.
        Assert.Equal(4, PlayerPrefs.GetInt("CARS"));
        Assert.Equal("Crash_level_5", GameControllers.NextScene);
        Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LanguageFollowsTheUiCultureAndMissingKeysAreEmpty()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // The UI culture is shared by the whole process, so the finally block restores it even
        // when an assertion fails.
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            Play.NewGame().Command("wait 0.2");
            Assert.Equal("Russian", GameControllers.instance.currentLanguage);
            Assert.Equal("Да", GameControllers.instance.GetWordOfCurrentLanguage("yes_text"));

            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Play.NewGame().Command("wait 0.2");
            // de-DE is expected to fall back to English, and a missing key gives an empty string.
            Assert.Equal("English", GameControllers.instance.currentLanguage);
            Assert.Equal("Yes", GameControllers.instance.GetWordOfCurrentLanguage("yes_text"));
            Assert.Equal("", GameControllers.instance.GetWordOfCurrentLanguage("no_such_key"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void MenuTunePlaysAndGameTracksFollowOneAnother()
    {
        Game game = Play.NewGame();
        game.Command("wait 0.5");
        AudioSource source = GameObject.Find("GameControllers").GetComponent<AudioSource>();
        Assert.Equal("Menu", source.clip.name);
        Assert.True(source.isPlaying);

        GameControllers.instance.SetIsMenu(false);
        game.Command("wait 0.2");
        string first = source.clip.name;
        Assert.StartsWith("Track", first);
        Assert.Equal(2f, source.clip.length, 1);

        game.Command("wait 2");
        // The tracks run in a cycle of three: Track1 to Track2, Track2 to Track3, and Track3 back
        // to Track1. Each clip lasts about two seconds, so two seconds later the next track is
        // playing.
        int next = int.Parse(first.Substring(5)) % 3 + 1;
        Assert.Equal("Track" + next, source.clip.name);
        Assert.True(source.isPlaying);
    }
}
