// A player's commands, one a line: each is followed by running the game until it settles.
using System;
using System.Globalization;
using PedometerU;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Commands
{
    public const string Help = "Commands: tap PATH | set PATH VALUE | walk STEPS | goto NAME | wait SECONDS | load SCENE | show | quit";

    public static void Run(string line)
    {
        // Split with a limit of 2 cuts only at the first space, so the argument keeps any spaces
        // of its own: "set Canvas/Sound Panel/Volume 0.5" gives the command "set" and the argument
        // "Canvas/Sound Panel/Volume 0.5".
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "tap":
                    EngineHost.Tap(argument);
                    break;
                case "set":
                    // The last space splits the value from the path, so paths may hold spaces;
                    // with no space this is -1, and the Substring throws an ArgumentException,
                    // which is reported below.
                    int space = argument.LastIndexOf(' ');
                    // The invariant culture makes "0.5" parse the same on every machine locale.
                    EngineHost.Set(argument.Substring(0, space), float.Parse(argument.Substring(space + 1), CultureInfo.InvariantCulture));
                    break;
                case "walk":
                    Pedometer.Walk(int.Parse(argument));
                    break;
                case "goto":
                    // The GPS puts the player where the named object stands.
                    EngineHost.Find("player").transform.position = EngineHost.Find(argument).transform.position;
                    break;
                case "wait":
                    EngineHost.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    // This returns without settling, because Run itself advances the game by the
                    // given seconds.
                    return;
                case "load":
                    SceneManager.LoadScene(argument);
                    break;
                case "show":
                    Console.Write(EngineHost.Show());
                    return;
                case "":
                    return;
                default:
                    Console.WriteLine(Help);
                    return;
            }
        }
        catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException)
        {
            // Only these three kinds are printed and the command skipped; any other exception
            // reaches the caller.
            Console.WriteLine(e.Message);
            return;
        }
        // Settling runs only after tap, set, walk, goto and load; wait, show, an empty line and
        // unknown words return earlier.
        EngineHost.Settle();
    }
}
