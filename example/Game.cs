using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds each scene's objects when it is loaded, runs frames of 1/30 s and
/// turns the player's typed commands into input. The tests drive the game through the same class.
/// </summary>
public class Game
{
    public bool Ended { get { return Engine.QuitRequested; } }

    public Game(string prefsPath = null)
    {
        Engine.PrefsPath = prefsPath ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        Engine.Reset();
    }

    /// <summary>Carries out one command line and returns what it prints.</summary>
    public string Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return "";
            case "quit":
                Engine.QuitRequested = true;
                return "";
            default:
                return Print("unknown command: " + words[0]);
        }
    }

    static string Print(string text)
    {
        Console.WriteLine(text);
        return text;
    }

    public void Stop() { }
}
