using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, each test with its own data folder, and plays commands as
/// a player types them.
/// </summary>
public abstract class GameTest
{
    private readonly string dataPath;

    protected GameTest()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "story-game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
    }

    private string UserFile
    {
        get { return Path.Combine(dataPath, "user.json"); }
    }

    /// <summary>A fresh start, or a returning player's saved game, up to the title.</summary>
    protected void Start(Action<UserData> saved = null)
    {
        if (saved != null)
        {
            UserData data = JsonUtility.FromJson<UserData>("{\"language\":\"en_us\",\"story_location\":\"NYL\",\"tutorialFinished\":true}");
            data.startCondition.Add("NY00");
            saved(data);
            File.WriteAllText(UserFile, JsonUtility.ToJson(data));
        }
        Game.Start();
        EngineHost.Settle(5);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>Starts a saved game and opens the map.</summary>
    protected void StartOnMap(Action<UserData> saved = null)
    {
        Start(saved ?? (data => { }));
        Play("tap Title");
        Assert.Equal("03-MainMap", EngineHost.ActiveScene);
    }

    protected static List<string> List(params string[] ids)
    {
        return new List<string>(ids);
    }

    /// <summary>Plays each command and checks that nothing threw.</summary>
    protected void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
            Assert.Empty(EngineHost.Errors);
        }
    }

    /// <summary>What the game prints while the commands play.</summary>
    protected string Logged(Action play)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    protected string Logged(string command)
    {
        return Logged(() => Play(command));
    }

    protected UserData Saved
    {
        get { return JsonUtility.FromJson<UserData>(File.ReadAllText(UserFile)); }
    }

    protected static string Screen
    {
        get { return EngineHost.Show(); }
    }

    protected static GameObject Obj(string path)
    {
        return EngineHost.Find(path);
    }

    protected static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    protected static T Get<T>(string path)
    {
        return EngineHost.Find(path).GetComponent<T>();
    }
}
