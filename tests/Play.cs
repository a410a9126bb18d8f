using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Starts the example's game on a fresh PlayerPrefs file, or again on the same one.</summary>
public static class Play
{
    public static string PrefsPath;

    static StringWriter log;

    /// <summary>What the game printed since it started.</summary>
    public static string Log { get { return log.ToString(); } }

    public static Game NewGame()
    {
        log = new StringWriter();
        System.Console.SetOut(log);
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
        game.Command("wait 1.2");
        return game;
    }

    /// <summary>From a new game through the car select (the first car owned) to the map select.</summary>
    public static Game ToMapSelect()
    {
        Game game = ToMenu();
        PlayerPrefs.SetInt("BUYCARS0", 0);
        game.Command("click NextButton");
        game.Command("wait 0.5");
        game.Command("click PlayButton");
        game.Command("wait 0.5");
        return game;
    }

    /// <summary>From a new game to level 0.</summary>
    public static Game ToLevel()
    {
        Game game = ToMapSelect();
        game.Command("click PlayButton");
        game.Command("wait 1.5");
        return game;
    }

    public static GameObject Car { get { return GameObject.FindGameObjectWithTag("Player"); } }

    public static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    public static bool Active(string name) { return GameObject.Find(name) != null; }
}
