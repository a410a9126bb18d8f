/*
 * Drives a new game through the tutorial by text commands, checking the scene, the spawned car,
 * the prompt text, PlayerPrefs values and which controls are active after each step. Then it
 * relaunches and checks the game is still on the start scene after waiting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TutorialRunsItsStagesGrantsCoinsAndEndsInTheMenu()
    {
        Game game = Play.NewGame();
        game.Command("tap");
        game.Command("wait 0.5");
        game.Command("click StartTutorial");
        game.Command("wait 2");
        Assert.Equal("Crash_level_5", SceneManager.GetActiveScene().name);
        Assert.Equal("Car4(Clone)", Play.Car.name);
        Assert.Equal(0, PlayerPrefs.GetInt("SLOW"));
        Assert.Equal("Press the pedal to speed up", Play.Text("baseText"));
        Assert.False(Play.Active("Accelerator"));

        game.Command("click Accelerator(Clone)");
        Assert.Equal(1, PlayerPrefs.GetInt("SLOW"));
        Assert.False(Play.Active("tutorialPanel"));
        Assert.True(Play.Active("Accelerator"));
        game.Command("wait 1.1");
        Assert.Equal("Press the brake to slow down", Play.Text("baseText"));

        // Each control is clicked, then 1.1 seconds pass before the next one, as after the
        // accelerator.
        foreach (string control in new[] { "Brake", "right", "cam", "buttonslow1", "Nitro Full Big", "Refresh" })
        {
            game.Command("click " + control + "(Clone)");
            game.Command("wait 1.1");
        }
        Assert.True(Play.Active("girlImage"));
        Assert.Equal("Well done! Here are 3000 coins for a start", Play.Text("baseText"));
        Assert.Equal(3000, PlayerPrefs.GetInt("money"));
        Assert.True(VideoLoad.TutorialPassed);

        game.Command("click tintImage");
        game.Command("wait 1.5");
        Assert.Equal("start", SceneManager.GetActiveScene().name);

        // The relaunched game replaces the earlier handle, which is not used afterwards.
        game = Play.Relaunch();
        game.Command("wait 21");
        Assert.Equal("start", SceneManager.GetActiveScene().name);
    }
}
