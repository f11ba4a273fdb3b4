// Starts the game and reads a player's commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine(Commands.Help);
        Game.Start();
        EngineHost.RunFrame();
        Console.Write(EngineHost.Show());
        EngineHost.Settle(5);
        Console.Write(EngineHost.Show());

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            Commands.Run(line);
        }
    }
}
