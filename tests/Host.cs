using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh for a test: a new save folder, the game's starting progress, the
/// example's scenes, and the menu or a level loaded as the game loads them.
/// </summary>
public static class Host
{
    static readonly Dictionary<FieldInfo, object> startValues = typeof(LevelCounter)
        .GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    public static void Fresh()
    {
        Engine.Reset();
        Engine.echoLog = false;
        foreach (KeyValuePair<FieldInfo, object> start in startValues) start.Key.SetValue(null, start.Value);
        LevelCounter.levelsData = LevelCounter.NewLevelsData();
        LevelCounter.checkpointsCleared = new List<Vector3>();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tileworld-test-" + Guid.NewGuid().ToString("N"));
        Analytics.events.Clear();
        Unibiller.requests.Clear();
        Advertisement.Reset();
        Scenes.Register();
    }

    /// <summary>A new start of the game over the same save folder, as after quitting it.</summary>
    public static void Restart()
    {
        string folder = Application.persistentDataPath;
        Fresh();
        Application.persistentDataPath = folder;
    }

    /// <summary>The main menu, then the level built by the given builder as build index 2 or more.</summary>
    public static void StartLevel(Action level = null, int buildIndex = 2, bool pressStart = true)
    {
        if (level != null) Engine.RegisterScene(buildIndex, level);
        Engine.LoadScene(1);
        Engine.Step();
        Application.LoadLevel(buildIndex);
        Engine.Step();
        Engine.Step();
        if (pressStart && UnityEngine.Object.FindObjectOfType<LevelStart>() != null) Press("Start");
        Engine.Step();
    }

    public static void Press(string buttonName)
    {
        Button button = Buttons(buttonName).LastOrDefault();
        Assert.True(button != null, "no active button " + buttonName);
        button.Press();
    }

    public static IEnumerable<Button> Buttons(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == name);
    }

    public static InfoNotice[] Notices() { return UnityEngine.Object.FindObjectsOfType<InfoNotice>(); }

    public static string NoticeText(InfoNotice notice)
    {
        return notice.transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
    }

    public static void Tap(GameObject target)
    {
        Engine.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static void NoErrors()
    {
        Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors.Select(e => e.ToString())));
    }
}
