using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host's scene on a save folder of the test's own and plays it frame by frame.</summary>
public static class Game
{
    public static Scene Start(string folder = null, int width = 1080, int height = 1920,
        SystemLanguage language = SystemLanguage.English, RuntimePlatform platform = RuntimePlatform.Android)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = folder ?? Folder();
        Screen.width = width;
        Screen.height = height;
        Application.systemLanguage = language;
        Application.platform = platform;
        var scene = Scene.Build();
        EngineLoop.Frame();
        return scene;
    }

    public static string Folder() => Directory.CreateTempSubdirectory("bakingcat").FullName;

    public static void Wait(double seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) EngineLoop.Frame();
    }

    public static void Press(KeyCode key)
    {
        Input.Press(key);
        EngineLoop.Frame();
    }

    /// <summary>A round with no taps: the cat falls out, and a second later the continue offer is up.</summary>
    public static void LoseRound(Scene s)
    {
        s.gm.PlayGame();
        Wait(2.5);
    }

    /// <summary>A round with no gravity, so the cat stays at its start height.</summary>
    public static Scene Floating()
    {
        var s = Start();
        s.cat.gravity = 0;
        s.gm.PlayGame();
        return s;
    }

    /// <summary>Puts every bread's gap this far above the cat.</summary>
    public static void Gaps(Scene s, float offset)
    {
        foreach (var bread in s.breads.breads) bread.position = new Vector3(bread.position.x, s.cat.transform.position.y + offset, 0);
    }
}
