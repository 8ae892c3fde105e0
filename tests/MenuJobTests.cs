/*
 * Exercises the menus end to end, the way a player would. Each test begins with Play.Start, which
 * deletes the saved prefs file, resets the game state and shows the main menu. It then clicks
 * objects by hierarchy path and checks labels, button states and the static GameInformation
 * fields. Play.Click fails the test if the object does not take the click, and it then runs two
 * frames so that the asserts after it see the updated UI. Restarts with fresh: false keep the
 * prefs file, so they check only what was saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1 to 9 and 14 to 16 of the menus, driven through the example's scenes.
/// </summary>
public class MenuJobTests
{
    /// <summary>
    /// Paths of the three scrolling card lists. Each ends in a slash so a card name can be
    /// appended; Cards trims the slash off again before the lookup.
    /// </summary>
    const string Knap = "Canvas/PanelKnapsack/ViewPort/Contents/";
    const string Shop = "Canvas/PanelShop/ViewPort/Contents/";
    const string Gems = "Canvas/PanelJewelry/ViewPort/Contents/";

    /// <summary>
    /// Counts the cards in a list as the child objects under its Contents node. Find fails the test
    /// if the path resolves to nothing.
    /// </summary>
    static int Cards(string contents)
    {
        return Play.Find(contents.TrimEnd('/')).transform.childCount;
    }

    [Fact]
    public void StartShowsANewGameThenTheSavedProgress()
    {
        // A fresh start gives a new game: 1000 gold, 100 gems, one knapsack card and the tutorial
        // panel on show.
        Play.Start();
        Assert.Equal("金钱：1000", Play.Text("Canvas/InformationOfGold/Num"));
        Assert.Equal("宝石：100", Play.Text("Canvas/InformationOfJewelry/Num"));
        Assert.Equal(1, Cards(Knap));
        Assert.True(Play.Find("Canvas/PanelTutorial(Clone)").activeInHierarchy);

        // Buying the first shop card costs 300, taking gold from 1000 to the 700 asserted below.
        // The test then visits the character screen and comes back.
        Play.Click(Shop + "ShopItemPre(Clone)[0]/Buy");
        Play.Click("Canvas/Character");
        Play.Click("Canvas/Back");
        // fresh: false keeps the prefs file, so the 700 gold and the second card can come only
        // from what was saved before this restart.
        Play.Start(fresh: false);

        Assert.Equal("金钱：700", Play.Text("Canvas/InformationOfGold/Num"));
        Assert.Equal(2, Cards(Knap));
        Play.NoErrors();
    }

    [Fact]
    public void PanelsSwitch()
    {
        Play.Start();
        RectTransform knap = Play.Find("Canvas/PanelKnapsack").GetComponent<RectTransform>();
        RectTransform shop = Play.Find("Canvas/PanelShop").GetComponent<RectTransform>();
        RectTransform jewelry = Play.Find("Canvas/PanelJewelry").GetComponent<RectTransform>();
        // The knapsack is the panel on show at start. Its anchored position is the spot each tab
        // moves its own panel to, while the other panels are moved off it.
        Vector2 shown = knap.anchoredPosition;

        Play.Click("Canvas/Shop");
        Assert.Equal(shown, shop.anchoredPosition);
        Assert.NotEqual(shown, knap.anchoredPosition);
        Play.Click("Canvas/Jewelry");
        Assert.Equal(shown, jewelry.anchoredPosition);
        Assert.NotEqual(shown, shop.anchoredPosition);
        Play.Click("Canvas/Knapsack");
        Assert.Equal(shown, knap.anchoredPosition);
        Assert.NotEqual(shown, jewelry.anchoredPosition);
    }

    [Fact]
    public void KnapsackEquipsUnequipsAndBuysBullets()
    {
        Play.Start();
        // Equipping the pistol puts it in Slot0 and disables its Equip button, so the same card
        // cannot be equipped twice.
        Play.Click(Knap + "KnapItemPre(Clone)[0]/BtnEquip");
        Assert.False(Play.Pressable(Knap + "KnapItemPre(Clone)[0]/BtnEquip"));
        Assert.Equal(0, Play.Find("Canvas/PanelKnapsack/Weapons/Slot0").GetComponent<EquipWea>().wea.id);
        // The pistol has unlimited ammo: no bullet button.
        Assert.False(Play.Find(Knap + "KnapItemPre(Clone)[0]/BtnBullet").activeSelf);

        // Clicking the filled slot unequips: the slot empties, Equip works again and the equipped
        // list is left empty.
        Play.Click("Canvas/PanelKnapsack/Weapons/Slot0");
        Assert.Null(Play.Find("Canvas/PanelKnapsack/Weapons/Slot0").GetComponent<EquipWea>().wea);
        Assert.True(Play.Pressable(Knap + "KnapItemPre(Clone)[0]/BtnEquip"));
        Assert.Empty(GameInformation.equiWeas);

        // The bought rocket becomes the second knapsack card. One bullet click takes it from 5 to
        // 6 of 10 bullets and gold from 700 to 680, so each bullet costs 20.
        Play.Click(Shop + "ShopItemPre(Clone)[0]/Buy");
        string rocket = Knap + "KnapItemPre(Clone)[1]/";
        Play.Click(rocket + "BtnBullet");
        Assert.Equal("子弹:6/10", Play.Text(rocket + "Capacity"));
        Assert.Equal("金钱：680", Play.Text("Canvas/InformationOfGold/Num"));
        // Four more clicks go from 6 to 10 bullets; at full capacity the bullet button can no
        // longer be pressed.
        for (int i = 0; i < 4; i++)
        {
            Play.Click(rocket + "BtnBullet");
        }
        Assert.Equal("子弹:10/10", Play.Text(rocket + "Capacity"));
        Assert.False(Play.Pressable(rocket + "BtnBullet"));
    }

    [Fact]
    public void ShopSellsForGoldAndShowsTheNextWeapon()
    {
        Play.Start();
        // The shop shows three cards both before and after a purchase. Buying the rocket removes
        // it, and the next weapon in line fills the third place.
        Assert.Equal(3, Cards(Shop));
        Play.Click(Shop + "ShopItemPre(Clone)[0]/Buy");

        Assert.Equal(2, Cards(Knap));
        Assert.Equal(new[] { "激光枪", "毒液手枪", "弹射激光" },
            Enumerable.Range(0, 3).Select(i => Play.Text(Shop + "ShopItemPre(Clone)[" + i + "]/Name")));
        // 700 gold left: 500 can be paid, 800 and 1200 cannot.
        Assert.True(Play.Pressable(Shop + "ShopItemPre(Clone)[0]/Buy"));
        Assert.False(Play.Pressable(Shop + "ShopItemPre(Clone)[1]/Buy"));
        Assert.False(Play.Pressable(Shop + "ShopItemPre(Clone)[2]/Buy"));
        Play.NoErrors();
    }

    [Fact]
    public void GemPanelSellsGemWeaponsAndJewelsOnce()
    {
        Play.Start();
        Play.Click("Canvas/Jewelry");
        // Jewel 0 costs 30 gems (100 to 70). Once bought, its button shows the in-effect text and
        // stays disabled.
        Play.Click(Gems + "Jewelry0/Buy");
        Assert.Equal("已生效", Play.Text(Gems + "Jewelry0/Buy/Text"));
        Assert.False(Play.Pressable(Gems + "Jewelry0/Buy"));
        Assert.Equal(1, GameInformation.jewelrys[0]);
        Assert.Equal("宝石：70", Play.Text("Canvas/InformationOfJewelry/Num"));
        // 70 gems: the 100 and 150 gem weapons are out of reach, the 40 gem jewel is not.
        Assert.False(Play.Pressable(Gems + "GemWeaponPre(Clone)[0]/Buy"));
        Assert.True(Play.Pressable(Gems + "Jewelry1/Buy"));

        // Gems are raised directly and the menu rebuilt, to check that the jewel stays sold
        // instead of becoming buyable again.
        GameInformation.gem = 200;
        Play.Menu();
        Assert.False(Play.Pressable(Gems + "Jewelry0/Buy"));
        // The first gem weapon costs 100 gems (200 to 100). It joins the knapsack and leaves only
        // weapon 6 on sale.
        Play.Click(Gems + "GemWeaponPre(Clone)[0]/Buy");
        Assert.Equal("宝石：100", Play.Text("Canvas/InformationOfJewelry/Num"));
        Assert.Equal(2, Cards(Knap));
        Assert.Equal(new[] { 6 }, GameInformation.gemWeapons);
        Play.NoErrors();
    }

    [Fact]
    public void UpgradesRaiseHealthAndSkillUpToTheMaximum()
    {
        Play.Start();
        // One health upgrade raises character 0's health to 110 for 100 gold (1000 to 900), and
        // the button label then reads 110. The 2000 skill upgrade is out of reach with 900 left.
        Play.Click("Canvas/HpAdd/Buy");
        Assert.Equal(110, GameInformation.hps[0]);
        Assert.Equal("110", Play.Text("Canvas/HpAdd/Buy/Text"));
        Assert.Equal("金钱：900", Play.Text("Canvas/InformationOfGold/Num"));
        Assert.False(Play.Pressable("Canvas/SkillLevel/Buy"));

        // Menu() redraws the buttons after gold is set directly. Skill levels 2 to 5 cost 2000,
        // 2500, 3000 and 3500, rising by 500 each time, which leaves 9000 of the 20000.
        GameInformation.gold = 20000;
        Play.Menu();
        Assert.Equal("2000", Play.Text("Canvas/SkillLevel/Buy/Text"));
        for (int level = 2; level <= 5; level++)
        {
            Play.Click("Canvas/SkillLevel/Buy");
            Assert.Equal(level, GameInformation.skillLevels[0]);
        }
        Assert.Equal(20000 - 2000 - 2500 - 3000 - 3500, GameInformation.gold);
        // At level 5 the label switches to the maximum-level text and the button is disabled.
        Assert.Equal("最高等级", Play.Text("Canvas/SkillLevel/Buy/Text"));
        Assert.False(Play.Pressable("Canvas/SkillLevel/Buy"));
    }

    [Fact]
    public void CharacterSelectWrapsBuysAndConfirms()
    {
        Play.Start();
        Play.Click("Canvas/Character");
        Assert.Equal(Weapons._weapons.players[0].description, Play.Text("Canvas/Description/Text"));

        // ButtonLast from the first character wraps around to the last one, priced 4000, which
        // 1000 gold cannot pay. ButtonNext then wraps back to the owned character 0, shown as
        // confirm.
        Play.Click("Canvas/ButtonLast");
        Assert.Equal("购买：4000", Play.Text("Canvas/Determine/Text"));
        Assert.False(Play.Pressable("Canvas/Determine"));
        Play.Click("Canvas/ButtonNext");
        Assert.Equal("确认", Play.Text("Canvas/Determine/Text"));
        // Character 1 costs 1000. The first Determine click buys it, leaving 0 gold, and turns the
        // button into confirm.
        Play.Click("Canvas/ButtonNext");
        Assert.Equal("购买：1000", Play.Text("Canvas/Determine/Text"));

        Play.Click("Canvas/Determine");
        Assert.Equal("确认", Play.Text("Canvas/Determine/Text"));
        Assert.Equal(0, GameInformation.gold);
        // The second Determine click makes character 1 current, adds it to the owned list and
        // loads MainMenu.
        Play.Click("Canvas/Determine");
        Assert.Equal("MainMenu", StandIn.SceneName);
        Assert.Equal(1, GameInformation.currentCharacter);
        Assert.Equal(new[] { 0, 1 }, GameInformation.ownCharacters);
        Play.NoErrors();
    }

    [Fact]
    public void MapNeedsAnEquippedWeapon()
    {
        Play.Start();
        // With nothing equipped the map does not open: the scene is still MainMenu, and a tip asks
        // for a weapon to be equipped.
        Play.Click("Canvas/Map");
        Assert.Equal("MainMenu", StandIn.SceneName);
        Assert.Contains("装备一把武器", Play.Text("Canvas/TipPre(Clone)/Out"));

        Play.Click(Knap + "KnapItemPre(Clone)[0]/BtnEquip");
        Play.Click("Canvas/Map");
        Assert.Equal("Map", StandIn.SceneName);
        Play.NoErrors();
    }

    [Fact]
    public void MapShowsUnlockedLevelsChallengesAndEndless()
    {
        Play.Start();
        // State is set directly after the menu has loaded: level 0 passed with its gun mark but
        // not its time mark, level 1 unlocked and challenge 0 open. The map reads this when it
        // loads.
        GameInformation.levels[0].isPass = true;
        GameInformation.levels[0].isGun = true;
        GameInformation.levels.Add(new LevelInfo(1, false, false, false, false));
        GameInformation.challenges.Add(0);
        Play.Click(Knap + "KnapItemPre(Clone)[0]/BtnEquip");
        Play.Click("Canvas/Map");

        // Each unlocked level's icon and achievement marks follow its LevelInfo flags. Level 2 has
        // no entry and stays hidden, as do challenge 1 and the endless button.
        Assert.True(Play.Find("Canvas/Levels/0/Pass").activeInHierarchy);
        Assert.True(Play.Find("Canvas/Levels/0/Gun").activeInHierarchy);
        Assert.False(Play.Find("Canvas/Levels/0/Time").activeInHierarchy);
        Assert.True(Play.Find("Canvas/Levels/1").activeInHierarchy);
        Assert.False(Play.Find("Canvas/Levels/2").activeInHierarchy);
        Assert.True(Play.Find("Canvas/Challenges/0").activeSelf);
        Assert.False(Play.Find("Canvas/Challenges/1").activeSelf);
        Assert.False(Play.Find("Canvas/Endless").activeSelf);

        // Clicking a level stores its LevelInfo in GM_Map.curLevelInfo and loads the Level scene.
        Play.Click("Canvas/Levels/1");
        Assert.Equal("Level", StandIn.SceneName);
        Assert.Equal(1, GM_Map.curLevelInfo.id);

        // After the flag is set, the Map scene is loaded directly, and two frames later the
        // endless button is on.
        GameInformation.isEndlessOpen = true;
        StandIn.LoadScene("Map");
        Play.Frames(2);
        Assert.True(Play.Find("Canvas/Endless").activeSelf);
    }

    [Fact]
    public void StickLayoutIsEditedConfirmedAndUsedInLevels()
    {
        Play.Start();
        Play.Click("Canvas/System");
        string stick = "Canvas/SystemPanel/BulletStrick0";
        RectTransform rt = Play.Find(stick).GetComponent<RectTransform>();
        // Dragging the stick in the settings panel by (-50, 30) and releasing it moves the stick
        // by exactly that offset from its default position.
        StandIn.Drag(Play.Find(stick), new Vector2(-50, 30));
        StandIn.Release(Play.Find(stick));
        Assert.Equal(SettingInfo.defaultBs0.pos + new Vector2(-50, 30), rt.anchoredPosition);
        // Two Bigger clicks and one Smaller leave the stick a net one step up, and the assert
        // expects a scale of 1.1.
        Play.Click(stick + "/Bigger");
        Play.Click(stick + "/Bigger");
        Play.Click(stick + "/Smaller");
        Assert.Equal(1.1f, rt.localScale.x, 3);
        // The slider is 160 wide and at 0.5: 48 to the right of its middle is 0.8.
        StandIn.Drag(Play.Find(stick + "/AlphaSlider"), new Vector2(48, 0));
        StandIn.Release(Play.Find(stick + "/AlphaSlider"));
        Assert.Equal(0.8f, Play.Find(stick).GetComponent<Image>().color.a, 3);

        // Reset undoes the move stick's Bigger click, bringing its scale back to 1.
        Play.Click("Canvas/SystemPanel/MoveStrick/Bigger");
        Play.Click("Canvas/SystemPanel/MoveStrick/Reset");
        Assert.Equal(1f, Play.Find("Canvas/SystemPanel/MoveStrick").transform.localScale.x, 3);

        // Confirm stores the layout. After a restart with fresh: false the saved size is 1.1, and
        // the level's own stick takes the saved position, scale and alpha.
        Play.Click("Canvas/SystemPanel/Confirm");
        Play.Start(fresh: false);
        Assert.Equal(1.1f, GameInformation.jsInfos[0].size, 3);
        Play.EnterLevel(0);
        RectTransform inLevel = Play.Find("Canvas/BulletStrick0").GetComponent<RectTransform>();
        Assert.Equal(SettingInfo.defaultBs0.pos + new Vector2(-50, 30), inLevel.anchoredPosition);
        Assert.Equal(1.1f, inLevel.localScale.x, 3);
        Assert.Equal(0.8f, Play.Find("Canvas/BulletStrick0").GetComponent<Image>().color.a, 3);
        Play.NoErrors();
    }

    [Fact]
    public void TutorialDialogsStepOnEachClick()
    {
        Play.Start();
        // The tutorial dialog text changes one frame after each mouse release. After the third
        // release the tutorial panel is switched off.
        string dialog = "Canvas/PanelTutorial(Clone)/Out(Clone)";
        Assert.Contains("点击装备", Play.Text(dialog));
        StandIn.MouseUp();
        Play.Frames(1);
        Assert.Contains("点击方框", Play.Text(dialog));
        StandIn.MouseUp();
        Play.Frames(1);
        Assert.Contains("点击地图", Play.Text(dialog));
        StandIn.MouseUp();
        Play.Frames(1);
        Assert.False(Play.Find("Canvas/PanelTutorial(Clone)").activeSelf);

        // Equipping a weapon and opening the map brings up the next tutorial step. Once the level
        // loads, five more releases finish the tutorial and clear isTutorial.
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[0]/BtnEquip");
        Play.Click("Canvas/Map");
        Assert.Contains("点击图标", Play.Text(dialog));
        Play.Click("Canvas/Levels/0");
        Play.WaitLoaded();
        for (int step = 0; step < 5; step++)
        {
            StandIn.MouseUp();
            Play.Frames(1);
        }
        Assert.False(GameInformation.isTutorial);
        Assert.False(Play.Find("Canvas/PanelTutorial(Clone)").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void ClearDataStartsANewGameAndQuitSaves()
    {
        Play.Start();
        // The Quit button requests a quit, and the 700 gold is still there after a restart with
        // fresh: false.
        Play.Click(Shop + "ShopItemPre(Clone)[0]/Buy");
        Play.Click("Canvas/System");
        Play.Click("Canvas/SystemPanel/Quit");
        Assert.True(StandIn.QuitRequested);
        Play.Start(fresh: false);
        Assert.Equal(700, GameInformation.gold);

        Play.Click("Canvas/System");
        // ClearData resets to a new game at once (1000 gold, one card), and the next restart shows
        // that the reset was stored as well.
        Play.Click("Canvas/SystemPanel/ClearData");
        Assert.Equal("金钱：1000", Play.Text("Canvas/InformationOfGold/Num"));
        Assert.Equal(1, Cards(Knap));
        Play.Start(fresh: false);
        Assert.Equal(1000, GameInformation.gold);

        // Closing the game from the main menu keeps what was bought since.
        Play.Click(Shop + "ShopItemPre(Clone)[0]/Buy");
        StandIn.Quit();
        Play.Start(fresh: false);
        Assert.Equal(700, GameInformation.gold);
        Play.NoErrors();
    }
}
