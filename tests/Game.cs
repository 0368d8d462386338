using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the game on the stand-in as the player does, and drives it.</summary>
static class Game
{
    /// <summary>A new start: statics forgotten, the inspector values loaded, frames until home shows.</summary>
    public static void Start(bool keepSave = false, Action platform = null)
    {
        if (!keepSave)
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        Engine.Reset();
        if (platform != null) platform();
        Engine.Load(Path.Combine(AppContext.BaseDirectory, "Inspector.json"));
        Wait(1);
    }

    /// <summary>A start on a save that holds these values (a later start, as after earlier sessions).</summary>
    public static void StartWith(params (string key, int value)[] saved)
    {
        Start();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        Start(keepSave: true);
    }

    /// <summary>The running game, as _Main holds it.</summary>
    public static _Game Current
    {
        get { return (_Game)typeof(_Main).GetField("_game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_Main._Instance); }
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

    /// <summary>A game started from home on a save whose guide is passed.</summary>
    public static void Play(params (string key, int value)[] saved)
    {
        StartWith(saved.Append(("prefPassedGuide", 1)).ToArray());
        Click("UI/Home/UI2/_btn_StartGame");
        Wait(0.6f);
    }

    /// <summary>One game from home: eats that many foods, dies, declines the revive; back home.</summary>
    public static void Round(int foods)
    {
        Click("UI/Home/UI2/_btn_StartGame");
        Wait(0.6f);
        for (int i = 0; i < foods; i++) Hit("Food");
        Hit("Fraise");
        Wait(1.2f);
        Click("TipUI/Tip/BuyBackDialog/BTN/Negative");
        Wait(1.5f);
    }

    public static void Down(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y);
        Find("UI/Play").GetComponent<_TouchHandle>().OnPointerDown(new PointerEventData());
    }

    public static void Move(float x, float y) { Input.mousePosition = new Vector3(x, y); }

    public static void Up() { Find("UI/Play").GetComponent<_TouchHandle>().OnPointerUp(new PointerEventData()); }

    /// <summary>Stands in for physics: the ball touches a map piece of that name.</summary>
    public static void Hit(string name)
    {
        var piece = new GameObject("MapComponent/" + name);
        piece.transform.SetParent(Find("Main/Game/Maps").transform);
        Find("Main/Game/Player").SendMessage("OnTriggerEnter2D", piece.AddComponent<Collider2D>());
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
