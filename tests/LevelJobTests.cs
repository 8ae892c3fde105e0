using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 10 to 13, 17 and 18: levels, their end, challenge and endless modes, pickups and the kill-all key.
/// </summary>
public class LevelJobTests
{
    /// <summary>
    /// Drags a stick's knob toward a world point and holds it there.
    /// </summary>
    static void Aim(string stick, Vector3 from, Vector3 target)
    {
        Vector3 dir = (target - from).normalized;
        StandIn.Drag(Play.Find(stick), new Vector2(dir.x, dir.y) * 100);
    }

    [Fact]
    public void PlayALevelMovesFiresAndHurts()
    {
        Play.Start();
        // Bought and equipped first, the rocket is Weapon0; the pistol is Weapon1.
        Play.Click("Canvas/PanelShop/ViewPort/Contents/ShopItemPre(Clone)[0]/Buy");
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[1]/BtnEquip");
        Play.EnterLevel(0);
        Assert.Equal(1f, Play.Find("LoadingBg/ProgressBar").GetComponent<Slider>().value);
        string time = Play.Text("Canvas/TimeCount");

        Vector3 start = GM_L.player.position;
        StandIn.Drag(Play.Find("Canvas/MoveStrick"), new Vector2(100, 0));
        StandIn.Run(1);
        StandIn.Release(Play.Find("Canvas/MoveStrick"));
        Assert.Equal(start.x + 1, GM_L.player.position.x, 1);
        Assert.NotEqual(time, Play.Text("Canvas/TimeCount"));

        // Out of the enemy's sight, fire the pistol and steer its bullet at the enemy.
        EnemyBase enemy = GM_L.enemys[0];
        enemy.transform.position = new Vector3(4.48f, 2.56f);
        GM_L.player.position = new Vector3(1.92f, 2.56f);
        // A touch of the move stick turns the player, and the muzzle, toward it.
        Aim("Canvas/MoveStrick", GM_L.player.position, enemy.transform.position);
        Play.Frames(1);
        StandIn.Release(Play.Find("Canvas/MoveStrick"));
        Aim("Canvas/BulletStrick1", GM_L.player.position, enemy.transform.position);
        Assert.Equal("", Play.Text("Canvas/Weapon1/CurBulletNum"));
        GameObject bullet = Assert.Single(GM_L.playerBullets);
        for (int i = 0; i < 300 && enemy.hp == enemy.maxHp; i++)
        {
            StandIn.Step();
            Aim("Canvas/BulletStrick1", bullet.transform.position, enemy.transform.position);
        }
        StandIn.Release(Play.Find("Canvas/BulletStrick1"));
        Assert.Equal(enemy.maxHp - 10, enemy.hp);
        Assert.Empty(GM_L.playerBullets);

        // The rocket (Weapon0) uses a bullet, the pistol (Weapon1) none.
        Aim("Canvas/BulletStrick0", Vector3.zero, new Vector3(-1, 0));
        Assert.Equal("4", Play.Text("Canvas/Weapon0/CurBulletNum"));
        Play.Frames(2);
        StandIn.Release(Play.Find("Canvas/BulletStrick0"));
        StandIn.Run(2);

        // Close by, the enemy sees the player and shoots.
        GM_L.player.position = enemy.transform.position + new Vector3(-1, 0);
        StandIn.Run(5);
        Assert.True(GM_L.playerBase.hp < GM_L.playerBase.maxHp);
        Play.NoErrors();
    }

    [Fact]
    public void WinningGivesGoldTheNextLevelAndTheGemBonusOnce()
    {
        Play.Start();
        Play.EnterLevel(0);
        StandIn.HoldKey(KeyCode.Space, true);
        Play.Frames(3);
        StandIn.HoldKey(KeyCode.Space, false);

        Assert.Equal("获取金钱：50", Play.Text("Canvas/WinPanelPre(Clone)/WinPanel/RewardGold"));
        Assert.Equal("获取宝石：80", Play.Text("Canvas/WinPanelPre(Clone)/WinPanel/RewardGem"));
        Play.Click("Canvas/WinPanelPre(Clone)/WinPanel/Back");
        Assert.Equal("金钱：1050", Play.Text("Canvas/InformationOfGold/Num"));
        Assert.Equal("宝石：180", Play.Text("Canvas/InformationOfJewelry/Num"));

        Play.Click("Canvas/Map");
        Assert.True(Play.Find("Canvas/Levels/1").activeSelf);
        Assert.True(Play.Find("Canvas/Levels/0/Gem").activeSelf);
        Play.Click("Canvas/Levels/0");
        Play.WaitLoaded();
        StandIn.HoldKey(KeyCode.Space, true);
        Play.Frames(3);
        Assert.False(Play.Find("Canvas/WinPanelPre(Clone)/WinPanel/RewardGem").activeSelf);
        Assert.Equal(180, GameInformation.gem);
        Play.NoErrors();
    }

    [Fact]
    public void DefeatGivesGoldForKills()
    {
        Play.Start();
        Play.EnterLevel(1);
        GM_L.enemys[0].Die();
        GM_L.playerBase.OnDamage(1000);
        Play.Frames(2);

        Assert.Equal("获取金钱：50", Play.Text("Canvas/DefeatPanelPre(Clone)/DefeatPanel/RewardGold"));
        Assert.Equal(1050, GameInformation.gold);
        Assert.DoesNotContain(GameInformation.levels, l => l.id == 1 && l.isPass);
        Play.NoErrors();
    }

    [Fact]
    public void ChallengeComesInTwoWavesAndIsRemovedWhenWon()
    {
        Play.Start();
        GameInformation.challenges.Add(1);
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[0]/BtnEquip");
        Play.Click("Canvas/Map");
        Play.Click("Canvas/Challenges/0");
        Play.WaitLoaded();
        // Level 1's two enemies stand as incubators of elite spawns.
        Assert.Empty(GM_L.enemys);
        Assert.Equal(2, GM_L.incubators.Count);

        for (int wave = 1; wave <= 2; wave++)
        {
            StandIn.Run(2.2f);
            Assert.Equal(2, GM_L.enemys.Count);
            // Doubled, on top of the level scaling of the newest level (level 0: none).
            Assert.All(GM_L.enemys, eb => Assert.Equal(30 * 2, eb.maxHp, 2));
            StandIn.HoldKey(KeyCode.Space, true);
            Play.Frames(2);
            StandIn.HoldKey(KeyCode.Space, false);
        }
        Play.Frames(2);
        Assert.True(Play.Find("Canvas/WinPanelPre(Clone)").activeSelf);
        Assert.Empty(GameInformation.challenges);
        Play.NoErrors();
    }

    [Fact]
    public void RewardWeaponsComeOnceFromTheirLists()
    {
        Play.Start();
        GameInformation.jewelrys[3] = 1;
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[0]/BtnEquip");
        // A won challenge gives the first random reward weapon, a 25% chance with the fourth jewel.
        for (int tries = 0; tries < 30 && GameInformation.RandomRewardWeapons.Count > 0; tries++)
        {
            GameInformation.challenges.Add(1);
            Play.Click("Canvas/Map");
            Play.Click("Canvas/Challenges/0");
            Play.WaitLoaded();
            for (int wave = 0; wave < 2; wave++)
            {
                StandIn.Run(2.2f);
                StandIn.HoldKey(KeyCode.Space, true);
                Play.Frames(3);
                StandIn.HoldKey(KeyCode.Space, false);
            }
            Play.Frames(2);
            Play.Click("Canvas/WinPanelPre(Clone)/WinPanel/Back");
        }
        Assert.Empty(GameInformation.RandomRewardWeapons);
        Assert.Equal(1, GameInformation.knapWeapons.Count(w => w.id == 7));

        // A fallen endless run gives the first weapon of its tier (tier 0 before ten waves).
        GameInformation.isEndlessOpen = true;
        // Each reward weapon stands in one tier only, so a game awards it once.
        List<int> tiered = EndlessRewardWeapon.arr.SelectMany(tier => tier).ToList();
        Assert.Equal(tiered.Count, tiered.Distinct().Count());
        int tierWeapon = EndlessRewardWeapon.arr[0][0];
        for (int tries = 0; tries < 30 && EndlessRewardWeapon.arr[0].Count > 0; tries++)
        {
            Play.Click("Canvas/Map");
            Play.Click("Canvas/Endless");
            Play.WaitLoaded();
            // The fall is seen once the first wave is out.
            GM_L.playerBase.OnDamage(1000);
            StandIn.Run(6);
            if (EndlessRewardWeapon.arr[0].Count == 0)
            {
                Assert.True(Play.Find("Canvas/WinPanelPre(Clone)/WinPanel/RewardWeapon").activeSelf);
            }
            Play.Click("Canvas/WinPanelPre(Clone)/WinPanel/Back");
        }
        Assert.Empty(EndlessRewardWeapon.arr[0]);
        Assert.Contains(GameInformation.knapWeapons, w => w.id == tierWeapon);
        Play.NoErrors();
        // The emptied tier is kept with the progress, over the full one a new process begins with.
        EndlessRewardWeapon.arr[0].Add(tierWeapon);
        Play.Start(fresh: false);
        Assert.Empty(EndlessRewardWeapon.arr[0]);
    }

    [Fact]
    public void EndlessSendsWavesWithABossEveryTenthAndRewardsTheFall()
    {
        Play.Start();
        GameInformation.isEndlessOpen = true;
        GameInformation.hps[0] = 100000;
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[0]/BtnEquip");
        Play.Click("Canvas/Map");
        Play.Click("Canvas/Endless");
        Play.WaitLoaded();
        Assert.True(GM_L.incubators.Count >= 26);

        HashSet<string> seen = new HashSet<string>();
        for (int wave = 1; wave <= 10; wave++)
        {
            StandIn.Run(5.2f);
            Assert.Equal(string.Format("第{0}波", wave), Play.Text("Canvas/TimeCount"));
            Assert.Equal(wave == 10, Play.All<EnemyBase>().Any(eb => eb.name.StartsWith("Boss")));
            Assert.Equal(wave < 10 ? 8 + (wave - 1) * 2 : GM_L.incubators.Count + 1, GM_L.enemys.Count);
            seen.UnionWith(GM_L.enemys.Select(eb => eb.name));
            AI7 summoner = GM_L.enemys.OfType<AI7>().FirstOrDefault();
            if (wave > 1 && summoner != null)
            {
                // A helper summoned in a later wave is initialized once, by its summoner, and its
                // Start runs to the end.
                StandIn.Run(summoner.summomInterval * 2 + 0.5f);
                Assert.NotEmpty(summoner.summomList);
                Assert.All(summoner.summomList, go => Assert.Contains(go, GM_L.restartAllBreaks));
                Play.NoErrors();
            }
            StandIn.HoldKey(KeyCode.Space, true);
            while (GM_L.enemys.Count > 0)
            {
                StandIn.Step();
            }
            StandIn.HoldKey(KeyCode.Space, false);
        }
        // Spawns and bosses are picked from every prefab, the last of each included.
        Assert.Contains("AI7(Clone)", seen);
        Assert.Contains("Boss1(Clone)", seen);
        GM_L.playerBase.OnDamage(1000000);
        StandIn.Run(6);
        int kills = GM_L.killEnemyNum;
        Assert.Equal(string.Format("获取金钱：{0}", 50 * kills + 10), Play.Text("Canvas/WinPanelPre(Clone)/WinPanel/RewardGold"));
        Play.NoErrors();
    }

    [Fact]
    public void PickupsDropFromEnemiesAndIncubators()
    {
        Play.Start();
        GameInformation.jewelrys[1] = 1;
        GameInformation.hps[0] = 100000;
        GameInformation.challenges.Add(1);
        GameInformation.knapWeapons.Add(Weapons._weapons[1]);
        Play.Menu();
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[1]/BtnEquip");
        Play.Click("Canvas/Map");
        Play.Click("Canvas/Challenges/0");
        Play.WaitLoaded();

        // The incubator picked at the start puts out ammo after 30 seconds.
        StandIn.Run(31);
        RewardBullet[] fromIncubator = Play.All<RewardBullet>().Where(r => r.incu != null).ToArray();
        Assert.Equal(10, fromIncubator.Length);
        Incubator incu = fromIncubator[0].incu;
        Assert.True(incu.isHave);
        // All ten lie on the incubator: the rocket's 5 bullets fill up to its 10.
        GM_L.player.position = fromIncubator[0].transform.position;
        Play.Frames(2);
        Assert.Equal(10, GM_L.bringWeas[0].wea.nowCapacity);
        Assert.DoesNotContain(Play.All<RewardBullet>(), r => r.incu == incu);
        Assert.False(incu.isHave);

        // Killed enemies leave some ammo behind (40% with the second jewel).
        GM_L.player.position = new Vector3(100, 100);
        int before = Play.All<RewardBullet>().Count(r => r.incu == null);
        StandIn.HoldKey(KeyCode.Space, true);
        StandIn.Run(40);
        Assert.True(Play.All<RewardBullet>().Count(r => r.incu == null) > before);
        Play.NoErrors();
    }

    [Fact]
    public void HoldingSpaceKillsOneEnemyAFrame()
    {
        Play.Start();
        Play.EnterLevel(3);
        Assert.Equal(3, GM_L.enemys.Count);
        StandIn.HoldKey(KeyCode.Space, true);
        Play.Frames(1);
        Assert.Equal(2, GM_L.enemys.Count);
        Play.Frames(1);
        Assert.Single(GM_L.enemys);

        // Held while the next level loads, before its enemies are set up: each dies once.
        Play.Click("Canvas/Menu");
        Play.Click("Canvas/SettingPanel/MainMenu");
        Play.EnterLevel(3);
        Assert.Empty(GM_L.enemys);
        Assert.Equal(3, GM_L.killEnemyNum);
        Play.NoErrors();
    }
}
