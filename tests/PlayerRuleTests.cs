/*
 * Plays inside a level. Each test starts a fresh game, sets up weapons or GameInformation fields
 * from the main menu, and enters a level through Play.EnterLevel. EnterLevel equips the first
 * knapsack card if it can, opens the map, clicks the level and waits for the loading screen to go
 * away. StandIn.Run advances game time in seconds, while Play.Frames steps single frames. Many
 * asserts read the static GM_L fields that the level fills, such as the player, the enemies and
 * the carried weapons.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's side of a level: weapon slots, skills, pause and restart, first-time tips and the
/// rules of a level's end.
/// </summary>
public class PlayerRuleTests
{
    const string Knap = "Canvas/PanelKnapsack/ViewPort/Contents/";

    [Fact]
    public void WeaponSlotSwapsInAThirdWeaponButNotTheOtherSidesOne()
    {
        Play.Start();
        // Clicking the first shop card twice buys the rocket and then the laser, which moves up
        // into first place. The rocket and laser are equipped before the pistol.
        Play.Click("Canvas/PanelShop/ViewPort/Contents/ShopItemPre(Clone)[0]/Buy");
        Play.Click("Canvas/PanelShop/ViewPort/Contents/ShopItemPre(Clone)[0]/Buy");
        Play.Click(Knap + "KnapItemPre(Clone)[1]/BtnEquip");
        Play.Click(Knap + "KnapItemPre(Clone)[2]/BtnEquip");
        Play.Click(Knap + "KnapItemPre(Clone)[0]/BtnEquip");
        Play.EnterLevel(0);
        // Weapon0 carries the rocket, Weapon1 the laser; the pistol waits in the slot list.
        Play.Click("Canvas/Weapon0");
        Assert.True(Play.Find("Canvas/Weapon0/1").activeSelf && Play.Find("Canvas/Weapon0/2").activeSelf);
        // The first choice refuses the click (StandIn.Click returns false), while the second
        // choice takes it.
        Assert.False(StandIn.Click(Play.Find("Canvas/Weapon0/1")));

        // Switching to the pistol empties the ammo counter, gives the stick the pistol's bullet
        // prefab and hides the choice just used.
        Play.Click("Canvas/Weapon0/2");
        Assert.Equal("手枪", Play.Find("Canvas/Weapon0").GetComponent<WeaponSelecting>().curWea.name);
        Assert.Equal("", Play.Text("Canvas/Weapon0/CurBulletNum"));
        Assert.Equal("PlayerBulletPre手枪", Play.Find("Canvas/BulletStrick0").GetComponent<BulletStrick>().bulletPre.name);
        Assert.False(Play.Find("Canvas/Weapon0/2").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void SkillRunsThenCoolsDown()
    {
        Play.Start();
        Play.EnterLevel(0);
        Play.Click("Canvas/Skill");
        // Skill1 at level 1: 2.2 seconds out of reach, 19 seconds of cooldown.
        Assert.False(GM_L.canAttackPlayer);
        Assert.False(Play.Pressable("Canvas/Skill"));
        // 2.5 seconds passes the 2.2 seconds out of reach but not the cooldown. 17 more seconds
        // make 19.5 in all, past the 19 seconds of cooldown, and the button works again.
        StandIn.Run(2.5f);
        Assert.True(GM_L.canAttackPlayer);
        Assert.False(Play.Pressable("Canvas/Skill"));
        StandIn.Run(17);
        Assert.True(Play.Pressable("Canvas/Skill"));
        Play.NoErrors();
    }

    [Fact]
    public void EachCharactersSkillDoesItsOwnThing()
    {
        Play.Start();
        GameInformation.ownCharacters.AddRange(new[] { 1, 2, 3, 4 });
        // Characters 2 to 4 get 1000 health. Each round leaves through the pause menu to the main
        // menu, so the next round enters a level from there.
        GameInformation.hps[2] = GameInformation.hps[3] = GameInformation.hps[4] = 1000;
        for (int character = 2; character <= 4; character++)
        {
            GameInformation.currentCharacter = character;
            Play.Menu();
            Play.EnterLevel(0);
            Play.Click("Canvas/Skill");
            switch (character)
            {
                case 2:
                    // Character 2's skill slows time to 0.2 and has set it back to 1 within 5
                    // seconds.
                    Assert.Equal(0.2f, Time.timeScale);
                    StandIn.Run(5);
                    Assert.Equal(1f, Time.timeScale);
                    break;
                case 3:
                    Assert.True(GM_L.isRebound);
                    break;
                case 4:
                    // The turret shoots the nearest enemy in reach (here out of the enemy's own sight).
                    GameObject turret = Play.All<Skill5_Supporting>()[0].gameObject;
                    EnemyBase target = GM_L.enemys[0];
                    // The first enemy is placed 2.5 units from the turret, and it must be damaged
                    // after 6 seconds.
                    target.transform.position = turret.transform.position + new Vector3(2.5f, 0);
                    StandIn.Run(6);
                    Assert.True(target.hp < target.maxHp);
                    break;
            }
            Play.Click("Canvas/Menu");
            Play.Click("Canvas/SettingPanel/MainMenu");
        }
        Play.NoErrors();
    }

    [Fact]
    public void FreeShotJewelSparesSomeBullets()
    {
        Play.Start();
        GameInformation.jewelrys[2] = 1;
        Play.Click("Canvas/PanelShop/ViewPort/Contents/ShopItemPre(Clone)[0]/Buy");
        Play.Click(Knap + "KnapItemPre(Clone)[1]/BtnEquip");
        Play.EnterLevel(0);
        // This is the rocket carried in slot 0. Each round drags the stick down, releases it to
        // fire, then waits the weapon's rate plus half a second.
        Weapon rocket = GM_L.bringWeas[0].wea;
        for (int shot = 0; shot < 5; shot++)
        {
            StandIn.Drag(Play.Find("Canvas/BulletStrick0"), new Vector2(0, -100));
            Play.Frames(2);
            StandIn.Release(Play.Find("Canvas/BulletStrick0"));
            StandIn.Run(rocket.rate + 0.5f);
        }
        // Five shots, each free with a 40% chance.
        Assert.InRange(rocket.nowCapacity, 1, 4);
        Play.NoErrors();
    }

    [Fact]
    public void PauseResumeAndRestart()
    {
        Play.Start();
        Play.Click("Canvas/PanelShop/ViewPort/Contents/ShopItemPre(Clone)[0]/Buy");
        Play.Click(Knap + "KnapItemPre(Clone)[1]/BtnEquip");
        Play.EnterLevel(0);
        // Before the pause and restart the level is disturbed: a shot is fired, the enemy hurt,
        // the player moved and the skill used.
        Vector3 start = GM_L.player.position;
        StandIn.Drag(Play.Find("Canvas/BulletStrick0"), new Vector2(100, 0));
        StandIn.Release(Play.Find("Canvas/BulletStrick0"));
        GM_L.enemys[0].OnDamage(10);
        GM_L.player.position += new Vector3(1, 1);
        Play.Click("Canvas/Skill");

        Play.Click("Canvas/Menu");
        // Opening the menu sets the time scale to 0, and Resume sets it back to 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Play.Find("Canvas/SettingPanel").activeSelf);
        Play.Click("Canvas/SettingPanel/Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Find("Canvas/SettingPanel").activeSelf);

        Play.Click("Canvas/Menu");
        Play.Click("Canvas/SettingPanel/Restart");
        // Restart puts everything back: skill bar at 0, time scale at 1 after a second, the player
        // at the start, five rockets, one enemy at full health and a single player. Clicking Skill
        // again succeeds.
        Assert.Equal(0f, Play.Find("Canvas/Skill/Slider").GetComponent<Slider>().value);
        StandIn.Run(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(start, GM_L.player.position);
        Assert.Equal("5", Play.Text("Canvas/Weapon0/CurBulletNum"));
        EnemyBase enemy = Assert.Single(GM_L.enemys);
        Assert.Equal(enemy.maxHp, enemy.hp);
        Assert.Single(Play.All<PlayersBase>());
        Play.Click("Canvas/Skill");
        Play.NoErrors();
    }

    [Fact]
    public void FirstTimeTipPausesUntilClosedAndComesOnce()
    {
        Play.Start();
        Play.EnterLevel(1);
        // The first visit to level 1 shows the wooden obstacle tip and sets the time scale to 0.
        // Sure restores it and destroys the tip object, so Find returns null rather than an
        // inactive object.
        Assert.Contains("木制障碍物", Play.Text("Canvas/TipPre(Clone)/Out"));
        Assert.Equal(0f, Time.timeScale);
        Play.Click("Canvas/TipPre(Clone)/Out/Bg/Sure");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Commands.Find("Canvas/TipPre(Clone)"));

        Play.Click("Canvas/Menu");
        Play.Click("Canvas/SettingPanel/MainMenu");
        // On a second entry no tip appears and time runs straight away.
        Play.EnterLevel(1);
        Assert.Null(Commands.Find("Canvas/TipPre(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Play.NoErrors();
    }

    [Fact]
    public void TwoWeaponTutorialPausesLevelFiveUntilItsLastStep()
    {
        Play.Start();
        // With isTutorial off, level 5 opens with the two-weapon dialog and time stopped. Three
        // releases reach the healing step, time runs again and isHowToUseTwoWeapon is cleared.
        GameInformation.isTutorial = false;
        Play.EnterLevel(5);
        string dialog = "Canvas/PanelTutorial(Clone)/Out(Clone)";
        Assert.Contains("同时使用两把武器", Play.Text(dialog));
        Assert.Equal(0f, Time.timeScale);
        for (int step = 1; step <= 3; step++)
        {
            StandIn.MouseUp();
            Play.Frames(1);
        }
        Assert.Contains("加血", Play.Text(dialog));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameInformation.isHowToUseTwoWeapon);
        Play.NoErrors();
    }

    [Fact]
    public void WinAfterTheTimeRunsOutEarnsNoTimeAchievementAndDoubleGoldWithTheJewel()
    {
        Play.Start();
        GameInformation.jewelrys[0] = 1;
        Play.EnterLevel(0);
        // After 61 seconds the countdown is hidden, and holding Space then brings up the win panel
        // two frames later. The reward is 100 gold with jewel 0 owned and no gems, with pass and
        // gun marked but not time.
        StandIn.Run(61);
        Assert.False(Play.Find("Canvas/TimeCount").activeSelf);
        StandIn.HoldKey(KeyCode.Space, true);
        Play.Frames(2);

        Assert.Equal("获取金钱：100", Play.Text("Canvas/WinPanelPre(Clone)/WinPanel/RewardGold"));
        Assert.False(Play.Find("Canvas/WinPanelPre(Clone)/WinPanel/RewardGem").activeSelf);
        Assert.True(GM_Map.curLevelInfo.isPass && GM_Map.curLevelInfo.isGun);
        Assert.False(GM_Map.curLevelInfo.isTime);
        Play.NoErrors();
    }

    [Fact]
    public void EndlessOpensOnceMoreThanFifteenLevelsAreUnlocked()
    {
        Play.Start();
        // Levels 1 to 15 are added as passed, making 16 with level 0. Winning level 15 brings the
        // count to 17, isEndlessOpen is set, and the map then shows the endless button.
        for (int id = 1; id <= 15; id++)
        {
            GameInformation.levels.Add(new LevelInfo(id, true, false, false, false));
        }
        Play.EnterLevel(15);
        StandIn.HoldKey(KeyCode.Space, true);
        Play.Frames(4);
        Assert.Equal(17, GameInformation.levels.Count);
        Assert.True(GameInformation.isEndlessOpen);
        Play.Click("Canvas/WinPanelPre(Clone)/WinPanel/Back");
        Play.Click("Canvas/Map");
        Assert.True(Play.Find("Canvas/Endless").activeSelf);
    }
}
