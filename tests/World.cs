// The tests' one world: the engine stand-in holds a single game, so tests run one at a time and
// each starts the game afresh through the host, in its own save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>
    /// The repository's top folder, the working folder of `dotnet run --project host`.
    /// </summary>
    public static readonly string Root = Path.GetDirectoryName(Path.GetDirectoryName(ThisFile()));

    public static string Folder { get; private set; }

    /// <summary>
    /// What the game printed since the last Start.
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    /// <summary>
    /// Starts the game at the menu and runs its first frame. Without a folder: a new, empty save
    /// folder (the previous test's one is deleted); with one: a restart on that folder.
    /// </summary>
    public static void Start(string folder = null)
    {
        if (folder == null && Folder != null && Directory.Exists(Folder))
        {
            Directory.Delete(Folder, true);
        }
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "offroad-tests", Guid.NewGuid().ToString("N"));
        Directory.SetCurrentDirectory(Root);
        // The game's statics that only a new process would clear.
        PlayerData.MissionLevel = 0;
        PlayerData.CrossPromoShowed = false;
        Log.Clear();
        EngineHost.Log = Log.Add;
        HostGame.Setup(Folder);
        EngineHost.Frames(1);
    }

    /// <summary>
    /// Host commands, one a line, as typed at the host's prompt.
    /// </summary>
    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Commands.Run(command);
        }
    }

    public static GameObject Find(string path)
    {
        return EngineHost.Find(path);
    }

    public static T Find<T>(string path)
    {
        return EngineHost.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// From the menu into the given mission's map: the first mission's Play opens the garage, then
    /// Start loads the map of PlayerData.MissionLevel.
    /// </summary>
    public static void Level(int mission)
    {
        Run("click Canvas/Missions/Scroll/Content/LevelButton(Clone)[0]/Start");
        PlayerData.MissionLevel = mission;
        Run("click Canvas/Garage/StartButton", "frames 10");
    }

    static string ThisFile([CallerFilePath] string path = "")
    {
        return path;
    }
}
