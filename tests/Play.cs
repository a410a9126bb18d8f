using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Starts the example's game on a fresh PlayerPrefs file, or again on the same one.</summary>
public static class Play
{
    public static string PrefsPath;

    public static Game NewGame()
    {
        PrefsPath = Path.GetTempFileName();
        return new Game(PrefsPath);
    }

    public static Game Relaunch() { return new Game(PrefsPath); }

    /// <summary>From a new game to the menu, the tutorial offer declined.</summary>
    public static Game ToMenu()
    {
        Game game = NewGame();
        game.Command("tap");
        game.Command("wait 0.5");
        game.Command("click CloseTutorial");
        game.Command("wait 0.5");
        return game;
    }

    public static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
}
