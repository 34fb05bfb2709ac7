// The start: plays the engine's part for the game. Registers the scenes and prefabs built in
// code, loads the menu, runs the frame loop and takes typed commands from standard input.
using System;
using System.IO;
using UnityEngine;

public static class HostGame
{
    /// <summary>
    /// Starts the game afresh (tests call it once per test): clears the engine, registers every
    /// scene and prefab, points the save folder at saveFolder and loads the menu.
    /// </summary>
    public static void Setup(string saveFolder)
    {
        EngineHost.Reset();
        MenuScene.Register();
        MenuPrefabs.Register();
        LevelScene.Register();
        CarPrefabs.Register();
        Directory.CreateDirectory(saveFolder);
        EngineHost.SetPersistentDataPath(saveFolder);
        EngineHost.LoadScene("Menu");
    }

    static void Main(string[] args)
    {
        var saveFolder = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "offroad");
        Setup(saveFolder);
        EngineHost.Frames(5);
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line))
        {
        }
    }
}
