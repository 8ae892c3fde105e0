/*
 * Xunit facts for enemy and breakable behaviour, each driving a level through the Play and StandIn
 * helpers. Open starts a new game and enters a level with tutorials off and 1000 player hp, and
 * Enemy<T> picks the first enemy of a type from GM_L.enemys. Shoot spawns a player bullet and adds
 * it to GM_L.playerBullets. Each fact places the player and objects, advances time with
 * StandIn.Run or Play.Frames, asserts on hp, state or position, and ends with Play.NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What enemies and breakables do in a level: healing, guarding, summoning, charging, exploding,
/// path-following bullets, walls, wood, bomb barrels and paired doors.
/// </summary>
public class EnemyRuleTests
{
    /// <summary>
    /// Starts a fresh game each call, so a fact can call it twice to switch levels. The flags and
    /// hps[0] are set between Play.Start and EnterLevel, and the asserts that compare the player's
    /// hp with 1000 rely on that value.
    /// </summary>
    static void Open(int id)
    {
        Play.Start();
        GameInformation.isTutorial = false;
        GameInformation.isHowToUseTwoWeapon = false;
        GameInformation.hps[0] = 1000;
        Play.EnterLevel(id);
        // Invoking sure.onClick calls its listeners directly, so the active and interactable check
        // that StandIn.Click makes is skipped.
        foreach (Tip tip in Play.All<Tip>())
        {
            tip.sure.onClick.Invoke();
        }
        Play.Frames(1);
    }

    /// <summary>
    /// First throws if no enemy of type T is listed, so each fact must open a level that holds one.
    /// </summary>
    static T Enemy<T>() where T : EnemyBase
    {
        return GM_L.enemys.OfType<T>().First();
    }

    /// <summary>
    /// A bullet of the weapon (the pistol by default) flying from a point along a direction, listed as BulletStrick lists the bullets it fires.
    /// </summary>
    static GameObject Shoot(Vector3 from, Vector3 dir, int weapon = 0)
    {
        Weapon wea = Weapons._weapons[weapon];
        // The prefab name is built from the weapon's weaponType.
        GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Bullets/PlayerBulletPre" + wea.weaponType), from, Quaternion.identity);
        go.GetComponent<Bullet>().Initialize(wea, dir, false);
        // The returned object is compared with null later; a Unity object that has been destroyed
        // compares equal to null.
        GM_L.playerBullets.Add(go);
        return go;
    }

    [Fact]
    public void HealerHealsAnInjuredAllyNearby()
    {
        Open(5);
        AI4 healer = Enemy<AI4>();
        EnemyBase ally = GM_L.enemys.First(eb => !(eb is AI4));
        // Both enemies are set one cell (0.64) apart.
        GM_L.player.position = new Vector3(0.64f, 0.64f);
        ally.transform.position = healer.transform.position + new Vector3(0.64f, 0);
        ally.OnDamage(20);
        StandIn.Run(3);
        // The ally's hp rising above maxHp - 20 within three seconds shows that some healing took
        // place.
        Assert.True(ally.hp > ally.maxHp - 20);
        Play.NoErrors();
    }

    [Fact]
    public void GuardIsStunnedWhenItsShieldIsHitAndGuardsEveryBullet()
    {
        Open(7);
        AI2 guard = Enemy<AI2>();
        Transform shield = guard.transform.Find("Shield");
        // The bullet starts half a unit left of the shield and flies right into it. The guard
        // becomes dizzy, yet its hp stays at maxHp.
        Shoot(shield.position + new Vector3(-0.5f, 0), new Vector3(1, 0));
        StandIn.Run(0.5f);
        Assert.True(guard.isDizzy);
        Assert.Equal(guard.maxHp, guard.hp);
        // Running for exactly DizzyTime is enough for the stun to end.
        StandIn.Run(guard.DizzyTime);
        Assert.False(guard.isDizzy);

        // A guarded bullet that ends on another enemy leaves the guard listening for the next one.
        Vector3 at = guard.transform.position;
        GM_L.enemys.First(eb => !(eb is AI2)).transform.position = at + new Vector3(-1.4f, 0);
        // The bullet starts 0.9 left of the guard and flies left, so it meets the other enemy 0.5
        // further on.
        Shoot(at + new Vector3(-0.9f, 0), new Vector3(-1, 0));
        StandIn.Run(0.5f);
        Assert.False(guard.isDizzy);
        // The guard turning dizzy from this later shot is what shows the earlier bullet left it
        // listening.
        Shoot(guard.transform.position + new Vector3(0, 0.9f), new Vector3(0, 1));
        StandIn.Run(0.3f);
        Assert.True(guard.isDizzy);
        Play.NoErrors();
    }

    [Fact]
    public void SummonerCallsHelpersAtHalfHealthAndFlashesAwayFromBullets()
    {
        Open(9);
        AI7 summoner = Enemy<AI7>();
        GM_L.player.position = new Vector3(0.64f, 0.64f);
        int before = GM_L.enemys.Count;
        // Two summon intervals plus a half-second margin.
        StandIn.Run(summoner.summomInterval * 2 + 0.5f);
        Assert.NotEmpty(summoner.summomList);
        EnemyBase helper = summoner.summomList[0].GetComponent<EnemyBase>();
        // Scaled to level 9 like the rest, then halved.
        Assert.Equal(Scenes.EnemyHp * 1.9f / 2, helper.maxHp, 3);
        // Each summoned helper is also added to GM_L.enemys.
        Assert.Equal(before + summoner.summomList.Count, GM_L.enemys.Count);

        Vector3 at = summoner.transform.position;
        Shoot(at + new Vector3(-0.9f, 0), new Vector3(1, 0));
        StandIn.Run(0.5f);
        // Any change of position counts as the flash.
        Assert.NotEqual(at, summoner.transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void ChargerRushesAtThePlayerAndBomberBlowsUp()
    {
        Open(6);
        AI6 bomber = Enemy<AI6>();
        // The player stands 0.8 to the left of the bomber.
        GM_L.player.position = bomber.transform.position + new Vector3(-0.8f, 0);
        StandIn.Run(2);
        // Either the bomber was destroyed (== null) or its hp reached zero.
        Assert.True(bomber == null || bomber.hp <= 0);
        // The blast must cost the player at least 200 of its 1000 hp.
        Assert.True(GM_L.playerBase.hp <= 1000 - 200);

        Open(4);
        AI5 charger = Enemy<AI5>();
        GM_L.player.position = charger.transform.position + new Vector3(-1.5f, 0);
        StandIn.Run(3);
        Assert.True(GM_L.playerBase.hp < 1000);
        Play.NoErrors();
    }

    [Fact]
    public void BulletsStopAtWallsAndWearDownWood()
    {
        Open(1);
        // Level 1: wood at x 5 (rows 1, 2, 4 from the top), the door in the middle.
        CanBreak wood = Play.All<CanBreak>().First(cb => cb.transform.position == new Vector3(3.2f, 2.56f));
        // This bullet starts one unit left of the wood.
        GameObject toWood = Shoot(new Vector3(2.2f, 2.56f), new Vector3(1, 0));
        GameObject toWall = Shoot(new Vector3(1.5f, 1.28f), new Vector3(0, -1));
        StandIn.Run(1);
        Assert.True(toWood == null && toWall == null);
        // One pistol hit takes exactly 10 hp.
        Assert.Equal(wood.maxHp - 10, wood.hp);
        Play.NoErrors();
    }

    [Fact]
    public void BombBarrelHurtsWhoeverStandsNearIt()
    {
        Open(3);
        Bomb bomb = Play.All<Bomb>()[0];
        EnemyBase near = GM_L.enemys[0];
        EnemyBase far = GM_L.enemys[1];
        // Near is one cell to the right, far is 2 below, and the player is 1 to the left.
        near.transform.position = bomb.transform.position + new Vector3(0.64f, 0);
        far.transform.position = bomb.transform.position + new Vector3(0, -2);
        GM_L.player.position = bomb.transform.position + new Vector3(-1, 0);
        // Damage equal to the barrel's hp sets off the explosion.
        bomb.OnDamage(bomb.hp);
        Play.Frames(2);
        // Each target in range loses exactly bomb.damage, once.
        Assert.Equal(near.maxHp - bomb.damage, near.hp);
        Assert.Equal(far.maxHp, far.hp);
        Assert.Equal(1000 - bomb.damage, GM_L.playerBase.hp);
        Assert.True(bomb == null);
        Play.NoErrors();
    }

    [Fact]
    public void PairedDoorsBreakOnlyWhenBothAreHitTogether()
    {
        Open(8);
        TwoBreakDoor[] doors = Play.All<TwoBreakDoor>().ToArray();
        Assert.Equal(2, doors.Length);
        // The first door's linkDoor is the second door itself.
        Assert.Same(doors[1], doors[0].linkDoor);

        Shoot(doors[0].transform.position + new Vector3(-0.5f, 0), new Vector3(1, 0));
        StandIn.Run(1);
        // A hit on one door alone leaves both doors standing.
        Assert.True(doors[0] != null && doors[1] != null);

        Shoot(doors[0].transform.position + new Vector3(-0.5f, 0), new Vector3(1, 0));
        Shoot(doors[1].transform.position + new Vector3(-0.5f, 0), new Vector3(1, 0));
        StandIn.Run(1);
        Assert.True(doors[0] == null && doors[1] == null);
        // Type 0 is what every cell after the first carries in a found path, so both door cells
        // are open again.
        Assert.Equal(0, Pathing.NoteArray[6, 1].type);
        Assert.Equal(0, Pathing.NoteArray[6, 5].type);
        Play.NoErrors();
    }

    [Fact]
    public void LurkerSendsBulletsAlongThePathToThePlayer()
    {
        Open(2);
        AI1 lurker = Enemy<AI1>();
        Vector3 at = lurker.transform.position;
        // The player stands five cells (3.2) to the left of the lurker.
        GM_L.player.position = at + new Vector3(-3.2f, 0);
        StandIn.Run(0.2f);
        // A bullet owned by the lurker (curEnemy) exists within 0.2 s.
        Assert.Contains(Play.All<EnemyBullet>(), eb => eb.curEnemy == lurker);
        StandIn.Run(1.5f);
        Assert.True(GM_L.playerBase.hp < 1000);
        // The lurker does not move: its position must match exactly.
        Assert.Equal(at, lurker.transform.position);
        // A trail piece every half second, also once the steering has ended.
        Assert.True(StandIn.Roots.Count(r => r.name == "BulletTrailerPre(Clone)") >= 2);
        Play.NoErrors();
    }

    [Fact]
    public void ChasersOnThePlayersCellSearchAgainAFrameLater()
    {
        Open(3);
        // Level 3: a free cell in the top row; from just below it, both sight casts start in the wall above.
        Vector3 cell = Pathing.NoteArray[1, 5].worldPos;
        AI0 walker = Enemy<AI0>();
        AI3 chaser = Enemy<AI3>();
        GM_L.player.position = cell;
        walker.transform.position = cell - new Vector3(0, 0.3f);
        chaser.transform.position = cell - new Vector3(0, 0.3f);
        // The frame lets the new positions settle before ListenPlayerAttack is called directly.
        Play.Frames(1);
        walker.ListenPlayerAttack();
        StandIn.Run(2);
        Assert.Equal("F", chaser.curState);
        // The walker ends within 0.1 of the player's cell centre.
        Assert.True(Vector2.Distance(walker.transform.position, cell) <= 0.1f);
        Play.NoErrors();
    }

    [Fact]
    public void BouncingBulletTurnsToTheNearestOtherEnemy()
    {
        Open(1);
        EnemyBase hit = GM_L.enemys[1];
        EnemyBase next = GM_L.enemys[0];
        // The next enemy waits 1.5 above the enemy that is hit, away from the bullet's straight
        // line.
        next.transform.position = hit.transform.position + new Vector3(0, 1.5f);
        // Weapon 4 bounces (BulletSkill2), added as BulletStrick adds it.
        Shoot(hit.transform.position + new Vector3(-0.6f, 0), new Vector3(1, 0), 4).AddComponent(typeof(BulletSkill2));
        StandIn.Run(1);
        // Only a turn toward next could have hurt it.
        Assert.True(next.hp < next.maxHp);
        Play.NoErrors();
    }

    [Fact]
    public void WalkerSearchesOnceAWayOpensToThePlayerItLostBehindWood()
    {
        Open(1);
        // Level 1: wood at x 5 with the door at (5, 2); the walker stands right of the door.
        AI0 walker = Enemy<AI0>();
        // The walker stands at (6, 2), the seen point at (8, 2) on the same side, and the hidden
        // point at (4, 2) past the wood.
        walker.transform.position = Pathing.NoteArray[6, 2].worldPos;
        Vector3 seen = Pathing.NoteArray[8, 2].worldPos;
        Vector3 hidden = Pathing.NoteArray[4, 2].worldPos;
        GM_L.player.position = seen;
        StandIn.Run(0.5f);
        // No way leads there yet, so the walker patrols.
        GM_L.player.position = hidden;
        StandIn.Run(0.5f);
        GM_L.player.position = seen;
        StandIn.Run(0.5f);
        CanBreak wood = Play.All<CanBreak>().First(cb => cb.transform.position == Pathing.NoteArray[5, 1].worldPos);
        // Breaking the wood at (5, 1) opens a way to the hidden point.
        wood.OnDamage(wood.hp);
        Play.Frames(2);
        GM_L.player.position = hidden;
        Vector3 at = walker.transform.position;
        StandIn.Run(0.5f);
        // Any movement within half a second shows that a new search started.
        Assert.NotEqual(at, walker.transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void EnemiesRightBesideThePlayerStillChaseIt()
    {
        // The sight casts start half a unit toward the player, past a player this close, and meet nothing.
        Open(8);
        // Level 8: the chaser patrols right of the wall at x 6, out of the player's sight.
        AI3 chaser = Enemy<AI3>();
        Vector3 cell = Pathing.NoteArray[8, 3].worldPos;
        // The chaser and the player end up 0.05 apart.
        chaser.transform.position = cell + new Vector3(0.25f, 0);
        GM_L.player.position = cell + new Vector3(0.2f, 0);
        StandIn.Run(1);
        Assert.Equal("F", chaser.curState);
        Play.NoErrors();

        AI0 walker = Enemy<AI0>();
        cell = Pathing.NoteArray[8, 1].worldPos;
        walker.transform.position = cell + new Vector3(0.25f, 0);
        GM_L.player.position = cell + new Vector3(0.2f, 0);
        Play.Frames(1);
        // Nothing is asserted about this walker; only Play.NoErrors checks its run.
        walker.ListenPlayerAttack();
        StandIn.Run(1);
        Play.NoErrors();

        Open(6);
        AI6 bomber = Enemy<AI6>();
        StandIn.Run(0.5f);
        // Half a second after the level opens, the player is placed 0.05 from the bomber.
        GM_L.player.position = bomber.transform.position + new Vector3(-0.05f, 0);
        StandIn.Run(1);
        Assert.True(bomber == null || bomber.hp <= 0);
        Play.NoErrors();
    }
}
