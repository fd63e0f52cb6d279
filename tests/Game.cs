using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One player's runs of the game through the host, with a data folder of its own.
/// </summary>
public sealed class Game : IDisposable
{
    public const string AllLevels = "{\"UnlockedLevelsList\":[2,3,4,5]}";

    public readonly string Folder = Directory.CreateTempSubdirectory("dice").FullName;

    public Game(string save = null, int seed = 1)
    {
        if (save != null)
        {
            File.WriteAllText(SavePath, save);
        }
        UnityEngine.Random.InitState(seed);
        Start();
    }

    public Host Host { get; private set; }

    public string Screen { get; private set; }

    public string SavePath => Path.Combine(Folder, "Save.es3");

    /// <summary>
    /// A new launch of the program: the game's statics start as a new process has them.
    /// </summary>
    public void Start()
    {
        UnlockedLevels.UnlockedLevelsList = new List<int>();
        PauseGame.IsPaused = false;
        PlayerController.mouseSensitivity = new Vector2(0.1f, 0.1f);
        LevelLoader.NextLevel = "Living_Room";
        LevelLoader.LevelStartRequested = null;
        Host = new Host(Folder);
        Screen = Host.Screen();
    }

    public void Restart()
    {
        Engine.Quit();
        Start();
    }

    public string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Screen = Host.Run(command);
        }
        return Screen;
    }

    /// <summary>
    /// Opens a level from the menu's level panel, going back to the menu first from a level.
    /// </summary>
    public void Level(int buildIndex)
    {
        if (Engine.Find("Levels", false) == null)
        {
            Do("press Escape", "click Main Menu", "wait 0.1");
        }
        Do("click Levels", $"click Level {buildIndex}", "wait 0.1");
    }

    /// <summary>
    /// Plays frames until the condition holds.
    /// </summary>
    public void Until(Func<bool> condition)
    {
        for (int frame = 0; frame < 600 && !condition(); frame++)
        {
            Host.Wait(Host.FrameTime);
        }
        Screen = Host.Screen();
    }

    public static GameObject Find(string name) => Engine.Find(name, true);

    public static T Get<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>
    /// Turns a die to show the face and nudges it, so that it rolls a little and lands again.
    /// </summary>
    public void Land(string die, int face)
    {
        List<int> others = new List<int> { 1, 2, 3, 4, 5, 6 };
        others.Remove(face);
        Get<Dice>(die).InitialiseRotation(others.ToArray());
        Get<Rigidbody>(die).velocity = new Vector3(0, 0, 0.3f);
        Do("wait 2");
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(Folder, true);
    }
}
