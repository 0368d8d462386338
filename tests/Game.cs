using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the game on the stand-in as the player does, and drives it.</summary>
static class Game
{
    /// <summary>A new start: statics forgotten, the inspector values loaded, frames until home shows.</summary>
    public static void Start(bool keepSave = false)
    {
        if (!keepSave)
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        Engine.Reset();
        Engine.Load(Path.Combine(AppContext.BaseDirectory, "Inspector.json"));
        Wait(1);
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Frame();
    }

    /// <summary>The object at a full path, or null; nothing is made.</summary>
    public static GameObject Find(string path)
    {
        return Engine.Scene().FirstOrDefault(g => PathOf(g.transform) == path);
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    public static bool Shown(string path)
    {
        var go = Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static string Text(string path) { return Find(path).GetComponent<Text>().text; }

    public static void Click(string path)
    {
        Assert.True(Shown(path), path + " is not shown");
        Find(path).GetComponent<Button>().OnPointerClick(new PointerEventData());
    }

    /// <summary>What the stand-ins print while the action runs.</summary>
    public static string Printed(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }
}
