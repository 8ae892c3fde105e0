/*
 * Checks the saved game state. A fresh Play.Start must give the new-game defaults. A save written
 * with many fields changed must read back the same after Play.Start(fresh: false), which keeps the
 * prefs file and calls GameInformation.Load. Weapons, levels and stick layouts are compared
 * through their ToString forms. Reference checks confirm that the equipped weapon is the
 * knapsack's own object and that the stick layout is the one SettingInfo holds.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The saved state: a new game, and a save that loads back equal.
/// </summary>
public class SaveTests
{
    [Fact]
    public void NewGameHasItsStartingState()
    {
        Play.Start();
        Assert.Equal(0, GameInformation.currentCharacter);
        Assert.Equal(new[] { 0 }, GameInformation.ownCharacters);
        Assert.Equal(new[] { 0 }, GameInformation.knapWeapons.Select(w => w.id));
        Assert.Empty(GameInformation.equiWeas);
        Assert.Equal(new[] { 1, 2, 3, 4 }, GameInformation.shopWeapons);
        Assert.Equal(new[] { 5, 6 }, GameInformation.gemWeapons);
        Assert.Equal(new[] { 0 }, GameInformation.levels.Select(l => l.id));
        Assert.Equal(Weapons._weapons.players.Length, GameInformation.hps.Length);
        Assert.Equal(new[] { 0, 0, 0, 0 }, GameInformation.jewelrys);
        // The move stick's layout starts as the SettingInfo.defaultMs object itself, not a copy.
        Assert.Same(SettingInfo.defaultMs, GameInformation.jsInfos[2]);
        Assert.True(GameInformation.isTutorial && GameInformation.isFirstWood && GameInformation.isHowToUseTwoWeapon);
        Assert.False(GameInformation.isEndlessOpen);
    }

    [Fact]
    public void SavedGameLoadsBackFieldByField()
    {
        Play.Start();
        GameInformation.gold = 1234.5f;
        GameInformation.gem = 7;
        GameInformation.currentCharacter = 2;
        GameInformation.ownCharacters.Add(2);
        GameInformation.hps[2] = 130;
        GameInformation.HpPrices[2] = 130;
        GameInformation.skillLevels[2] = 3;
        GameInformation.jewelrys[1] = 1;
        Weapon rocket = Weapons._weapons[1];
        rocket.nowCapacity = 3;
        GameInformation.knapWeapons.Add(rocket);
        GameInformation.equiWeas.Add(rocket);
        GameInformation.shopWeapons.Remove(1);
        GameInformation.challenges.Add(0);
        GameInformation.RandomRewardWeapons.Clear();
        GameInformation.levels[0].isPass = true;
        GameInformation.levels[0].isTime = true;
        GameInformation.levels.Add(new LevelInfo(1, false, true, false, false));
        GameInformation.jsInfos[1] = new JsInfo(new Vector2(-20.5f, 40), 1.2f, 0.3f);
        GameInformation.isTutorial = false;
        GameInformation.isEndlessOpen = true;
        GameInformation.isFirstBomb = false;
        // On a device whose decimal separator is a comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        GameInformation.Save();

        // The load also runs under de-DE, because the culture is put back only afterwards. So
        // values such as 1234.5 and -20.5 must survive a comma separator in both the save and the
        // load.
        Play.Start(fresh: false);
        CultureInfo.CurrentCulture = culture;

        Assert.Equal(1234.5f, GameInformation.gold);
        Assert.Equal(7, GameInformation.gem);
        Assert.Equal(2, GameInformation.currentCharacter);
        Assert.Equal(new[] { 0, 2 }, GameInformation.ownCharacters);
        Assert.Equal(130, GameInformation.hps[2]);
        Assert.Equal(130, GameInformation.HpPrices[2]);
        Assert.Equal(3, GameInformation.skillLevels[2]);
        Assert.Equal(new[] { 0, 1, 0, 0 }, GameInformation.jewelrys);
        // A weapon reads as its id and current bullets: the pistol as 0,0 and the rocket as 1 with
        // 3 left. The equipped entry must be the very object in the knapsack.
        Assert.Equal(new[] { "0,0", "1,3" }, GameInformation.knapWeapons.Select(w => w.ToString()));
        Assert.Same(GameInformation.knapWeapons[1], GameInformation.equiWeas[0]);
        Assert.Equal(new[] { 2, 3, 4 }, GameInformation.shopWeapons);
        Assert.Equal(new[] { 5, 6 }, GameInformation.gemWeapons);
        Assert.Equal(new[] { 0 }, GameInformation.challenges);
        Assert.Empty(GameInformation.RandomRewardWeapons);
        // A level reads as its id followed by four flags. Level 1's timeCount comes back as that
        // level's entry in levelTime.
        Assert.Equal(new[] { "0,True,False,True,False", "1,False,True,False,False" }, GameInformation.levels.Select(l => l.ToString()));
        Assert.Equal(Weapons._weapons.levelTime[1], GameInformation.levels[1].timeCount);
        Assert.Equal("-20.5,40,1.2,0.3", GameInformation.jsInfos[1].ToString());
        Assert.Same(GameInformation.jsInfos[1], SettingInfo.currentBs1);
        Assert.False(GameInformation.isTutorial);
        Assert.True(GameInformation.isEndlessOpen);
        Assert.False(GameInformation.isFirstBomb);
        // isFirstTrap was never changed, so it keeps its new-game value.
        Assert.True(GameInformation.isFirstTrap);
    }
}
