using System;

/// <summary>Starts the game and reads the player's commands, one a line, from standard input.</summary>
public static class Program
{
    public static void Main()
    {
        var game = new Game();
        string line;
        while (!game.Ended && (line = Console.ReadLine()) != null)
            game.Command(line);
    }
}
