using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress. It is loaded from PlayerPrefs on first use, which comes after GM_MM.Awake
/// has run Weapons.Initialized, and saved by ButtonManage.OnMainMenu and on quit. Weapons are kept
/// in Weapon's "id,nowCapacity" form, levels and stick layouts in their own.
/// </summary>
public static class GameInformation
{
    public static float gold;
    public static int gem;
    public static int currentCharacter;
    public static List<int> ownCharacters;
    /// <summary>
    /// One entry per character.
    /// </summary>
    public static int[] hps;
    public static int[] HpPrices;
    public static int[] skillLevels;
    /// <summary>
    /// 0 not bought, 1 in effect: [0] double gold, [1] more ammo drops, [2] free shots, [3] more reward weapons.
    /// </summary>
    public static int[] jewelrys;
    public static List<Weapon> knapWeapons;
    public static List<Weapon> equiWeas;
    public static List<int> shopWeapons;
    public static List<int> gemWeapons;
    public static List<int> challenges;
    public static List<int> RandomRewardWeapons;
    public static List<LevelInfo> levels;
    /// <summary>
    /// Stick layouts: 0 BulletStrick0, 1 BulletStrick1, 2 MoveStrick.
    /// </summary>
    public static JsInfo[] jsInfos;

    public static bool isTutorial;
    public static bool isHowToUseTwoWeapon;
    public static bool isEndlessOpen;
    public static bool isFirstChallenge;
    public static bool isFirstTwoBreakDoor;
    public static bool isFirstAI2;
    public static bool isFirstAI7;
    public static bool isFirstWood;
    public static bool isFirstTrap;
    public static bool isFirstBomb;

    static GameInformation()
    {
        Load();
    }

    /// <summary>
    /// A new game: character 0, the first weapon in the knapsack and none equipped, the other gold
    /// weapons in the shop, level 0 open, default stick layouts and every first-time tip on.
    /// </summary>
    public static void NewGame()
    {
        int characterNum = Weapons._weapons.players.Length;
        gold = 1000;
        gem = 100;
        currentCharacter = 0;
        ownCharacters = new List<int> { 0 };
        hps = new int[characterNum];
        HpPrices = new int[characterNum];
        skillLevels = new int[characterNum];
        for (int i = 0; i < characterNum; i++)
        {
            hps[i] = 100;
            HpPrices[i] = 100;
            skillLevels[i] = 1;
        }
        jewelrys = new int[4];
        knapWeapons = new List<Weapon> { Weapons._weapons[0] };
        equiWeas = new List<Weapon>();
        shopWeapons = new List<int> { 1, 2, 3, 4 };
        gemWeapons = new List<int> { 5, 6 };
        challenges = new List<int>();
        RandomRewardWeapons = new List<int> { 7 };
        for (int i = 0; i < EndlessRewardWeapon.arr.Length; i++)
        {
            EndlessRewardWeapon.arr[i] = new List<int>();
        }
        // Each reward weapon stands in one tier only, so a game awards it once: tier 0 weapon 8,
        // tier 5 weapon 9.
        EndlessRewardWeapon.arr[0].Add(8);
        EndlessRewardWeapon.arr[5].Add(9);
        levels = new List<LevelInfo> { new LevelInfo(0, false, false, false, false) };
        jsInfos = new JsInfo[] { SettingInfo.defaultBs0, SettingInfo.defaultBs1, SettingInfo.defaultMs };
        isTutorial = true;
        isHowToUseTwoWeapon = true;
        isEndlessOpen = false;
        isFirstChallenge = true;
        isFirstTwoBreakDoor = true;
        isFirstAI2 = true;
        isFirstAI7 = true;
        isFirstWood = true;
        isFirstTrap = true;
        isFirstBomb = true;
        SetCurrentJsInfos();
    }

    /// <summary>
    /// Reads the saved game, or starts a new one when nothing is saved.
    /// </summary>
    public static void Load()
    {
        if (!PlayerPrefs.HasKey("gold"))
        {
            NewGame();
            return;
        }
        gold = float.Parse(PlayerPrefs.GetString("gold"));
        gem = int.Parse(PlayerPrefs.GetString("gem"));
        currentCharacter = int.Parse(PlayerPrefs.GetString("currentCharacter"));
        ownCharacters = new List<int>(PlayerPrefsX.GetIntArray("ownCharacters"));
        hps = PlayerPrefsX.GetIntArray("hps");
        HpPrices = PlayerPrefsX.GetIntArray("HpPrices");
        skillLevels = PlayerPrefsX.GetIntArray("skillLevels");
        jewelrys = PlayerPrefsX.GetIntArray("jewelrys");
        knapWeapons = new List<Weapon>(PlayerPrefsX.GetArray<Weapon>("knapWeapons"));
        equiWeas = new List<Weapon>(PlayerPrefsX.GetArray<Weapon>("equiWeas"));
        shopWeapons = new List<int>(PlayerPrefsX.GetIntArray("shopWeapons"));
        gemWeapons = new List<int>(PlayerPrefsX.GetIntArray("gemWeapons"));
        challenges = new List<int>(PlayerPrefsX.GetIntArray("challenges"));
        RandomRewardWeapons = new List<int>(PlayerPrefsX.GetIntArray("RandomRewardWeapons"));
        for (int i = 0; i < EndlessRewardWeapon.arr.Length; i++)
        {
            EndlessRewardWeapon.arr[i] = new List<int>(PlayerPrefsX.GetIntArray("EndlessRewardWeapons" + i));
        }
        levels = new List<LevelInfo>(PlayerPrefsX.GetArray<LevelInfo>("levels"));
        jsInfos = PlayerPrefsX.GetArray<JsInfo>("jsInfos");
        int[] flags = PlayerPrefsX.GetIntArray("flags");
        isTutorial = flags[0] == 1;
        isHowToUseTwoWeapon = flags[1] == 1;
        isEndlessOpen = flags[2] == 1;
        isFirstChallenge = flags[3] == 1;
        isFirstTwoBreakDoor = flags[4] == 1;
        isFirstAI2 = flags[5] == 1;
        isFirstAI7 = flags[6] == 1;
        isFirstWood = flags[7] == 1;
        isFirstTrap = flags[8] == 1;
        isFirstBomb = flags[9] == 1;
        SetCurrentJsInfos();
    }

    public static void Save()
    {
        PlayerPrefs.SetString("gem", gem.ToString());
        PlayerPrefs.SetString("currentCharacter", currentCharacter.ToString());
        PlayerPrefsX.SetIntArray("ownCharacters", ownCharacters.ToArray());
        PlayerPrefsX.SetIntArray("hps", hps);
        PlayerPrefsX.SetIntArray("HpPrices", HpPrices);
        PlayerPrefsX.SetIntArray("skillLevels", skillLevels);
        PlayerPrefsX.SetIntArray("jewelrys", jewelrys);
        PlayerPrefsX.SetArray("knapWeapons", knapWeapons.ToArray());
        PlayerPrefsX.SetArray("equiWeas", equiWeas.ToArray());
        PlayerPrefsX.SetIntArray("shopWeapons", shopWeapons.ToArray());
        PlayerPrefsX.SetIntArray("gemWeapons", gemWeapons.ToArray());
        PlayerPrefsX.SetIntArray("challenges", challenges.ToArray());
        PlayerPrefsX.SetIntArray("RandomRewardWeapons", RandomRewardWeapons.ToArray());
        for (int i = 0; i < EndlessRewardWeapon.arr.Length; i++)
        {
            PlayerPrefsX.SetIntArray("EndlessRewardWeapons" + i, EndlessRewardWeapon.arr[i].ToArray());
        }
        PlayerPrefsX.SetArray("levels", levels.ToArray());
        PlayerPrefsX.SetArray("jsInfos", jsInfos);
        PlayerPrefsX.SetIntArray("flags", isTutorial ? 1 : 0, isHowToUseTwoWeapon ? 1 : 0, isEndlessOpen ? 1 : 0,
            isFirstChallenge ? 1 : 0, isFirstTwoBreakDoor ? 1 : 0, isFirstAI2 ? 1 : 0, isFirstAI7 ? 1 : 0,
            isFirstWood ? 1 : 0, isFirstTrap ? 1 : 0, isFirstBomb ? 1 : 0);
        // Written last, since Load takes its presence as a complete save.
        PlayerPrefs.SetString("gold", gold.ToString());
    }

    /// <summary>
    /// The in-level sticks read SettingInfo's current layouts.
    /// </summary>
    public static void SetCurrentJsInfos()
    {
        SettingInfo.currentBs0 = jsInfos[0];
        SettingInfo.currentBs1 = jsInfos[1];
        SettingInfo.currentMs = jsInfos[2];
    }
}
