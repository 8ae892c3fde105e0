using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game through the example's scenes the way a player would, one process "start" at a time.
/// </summary>
public static class Play
{
    static bool registered;
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json");

    /// <summary>
    /// A start of the game: a fresh one forgets the saved progress, a later one keeps it.
    /// </summary>
    public static void Start(bool fresh = true)
    {
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        if (fresh && File.Exists(prefsFile))
        {
            File.Delete(prefsFile);
        }
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        StandIn.Reset();
        StandIn.Seed(1);
        // What a new process would hold before the main menu reads it.
        GM_Map.curLevelInfo = null;
        GM_Map.curCha = null;
        AI7.isAppear = false;
        Weapons.Initialized();
        GameInformation.Load();
        StandIn.LoadScene("MainMenu");
        Frames(2);
    }

    /// <summary>
    /// The main menu shown anew, after a test changed the state it shows.
    /// </summary>
    public static void Menu()
    {
        StandIn.LoadScene("MainMenu");
        Frames(2);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            StandIn.Step();
        }
    }

    public static GameObject Find(string path)
    {
        GameObject go = Commands.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    public static void Click(string path)
    {
        Assert.True(StandIn.Click(Find(path)), path + " did not take the click");
        Frames(2);
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    public static bool Pressable(string path)
    {
        GameObject go = Find(path);
        return go.activeInHierarchy && go.GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Opens a level from the main menu: unlocks it if need be, equips the first knapsack card unless
    /// it is equipped, goes to the map and clicks the level, then waits for the map to be built.
    /// </summary>
    public static void EnterLevel(int id)
    {
        if (!GameInformation.levels.Exists(l => l.id == id))
        {
            GameInformation.levels.Add(new LevelInfo(id, false, false, false, false));
        }
        string equip = "Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[0]/BtnEquip";
        if (Pressable(equip))
        {
            Click(equip);
        }
        Click("Canvas/Map");
        Click("Canvas/Levels/" + id);
        WaitLoaded();
    }

    /// <summary>
    /// Runs frames until the loading screen of the level is gone.
    /// </summary>
    public static void WaitLoaded()
    {
        for (int i = 0; i < 600 && Find("LoadingBg").activeSelf; i++)
        {
            StandIn.Step();
        }
        Assert.False(Find("LoadingBg").activeSelf, "the level did not finish loading");
        Frames(2);
    }

    /// <summary>
    /// Every active component of a kind in the scene.
    /// </summary>
    public static List<T> All<T>()
    {
        List<T> all = new List<T>();
        foreach (GameObject root in StandIn.Roots)
        {
            all.AddRange(root.GetComponentsInChildren<T>());
        }
        return all;
    }

    public static void NoErrors()
    {
        Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));
    }
}
