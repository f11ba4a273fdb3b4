// The start: does the engine's part and no more. It serves the content stand-in, registers the
// scenes and loads 00-Splash; the example and the tests both start the game here.
using ServiceStandIn;
using UnityEngine;

public static class Game
{
    private static ContentServer server;

    /// <summary>A fresh start of the game, up to the first frame.</summary>
    public static void Start()
    {
        if (server == null)
        {
            server = ContentServer.Start();
        }
        System.Environment.SetEnvironmentVariable("CONTENT_SERVER", server.Address);
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.Start("00-Splash");
    }
}
