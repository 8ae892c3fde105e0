using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the level runtime rests on: map choice and scaling, challenge defeats, paths and pickups.
/// </summary>
public class LevelRuleTests
{
    static Vector3 Cell(int x, int y)
    {
        return new Vector3(x * 0.64f, y * 0.64f);
    }

    [Fact]
    public void OrdinaryLevelBuildsTheChosenMapAndScalesItsEnemies()
    {
        Play.Start();
        Play.EnterLevel(3);

        Assert.Single(Play.All<Bomb>());
        Assert.Equal(3, GM_L.enemys.Count);
        foreach (EnemyBase eb in GM_L.enemys)
        {
            // Raised by level id / 10, damage by half of that.
            EnemyBase pre = CreateMapManage.Singleton.enemyPres[eb.name[2] - '0'].GetComponent<EnemyBase>();
            Assert.Equal(pre.hp * 1.3f, eb.maxHp, 3);
            Assert.Equal(pre.damage * 1.15f, eb.damage, 3);
        }
        Play.NoErrors();
    }

    [Fact]
    public void ThreeDefeatsOfAChallengeRemoveItWhateverIsPlayedBetween()
    {
        Play.Start();
        GameInformation.challenges.AddRange(new[] { 1, 2 });
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[0]/BtnEquip");
        // The challenge of level 1 is lost once, then that of level 2, then that of level 1 twice more.
        foreach (int button in new[] { 0, 1, 0, 0 })
        {
            Play.Click("Canvas/Map");
            Play.Click("Canvas/Challenges/" + button);
            Play.WaitLoaded();
            GM_L.playerBase.OnDamage(1000);
            // The first wave is due after 2 seconds; the defeat is seen after it.
            StandIn.Run(3);
            Play.Click("Canvas/DefeatPanelPre(Clone)/DefeatPanel/Back");
        }
        Assert.Equal(new[] { 2 }, GameInformation.challenges);
        Play.Click("Canvas/Map");
        Assert.False(Play.Find("Canvas/Challenges/1").activeSelf);
    }

    [Fact]
    public void PathGoesRoundWallsAndThroughACellOnceItsBreakableIsGone()
    {
        Play.Start();
        Play.EnterLevel(1);
        // Level 1: a column of wood at x 5 with a door at y 2 parts the player (1, 2) from the enemies' side.
        Assert.Null(Pathing.GetPath(Cell(1, 2), Cell(8, 4), false));

        CanBreak door = null;
        foreach (CanBreak cb in Play.All<CanBreak>())
        {
            if (cb.transform.position == Cell(5, 2)) door = cb;
        }
        door.OnDamage(door.hp);
        List<Note> path = Pathing.GetPath(Cell(1, 2), Cell(8, 4), false);

        Assert.Equal(Cell(1, 2), path[0].worldPos);
        Assert.Equal(Cell(8, 4), path[path.Count - 1].worldPos);
        Assert.Contains(Pathing.NoteArray[5, 2], path);
        for (int i = 1; i < path.Count; i++)
        {
            Assert.Equal(0, path[i].type);
            // Four directions: one cell at a time along x or y.
            Assert.Equal(0.64f, Vector3.Distance(path[i - 1].worldPos, path[i].worldPos), 3);
        }
        // The default lets chasers cut across: a shorter way to the same cell.
        Assert.True(Pathing.GetPath(Cell(1, 2), Cell(8, 4)).Count < path.Count);
        Play.NoErrors();
    }

    [Fact]
    public void PickupAddsAmmoWithinCapacityAndFreesItsIncubator()
    {
        Play.Start();
        Play.Click("Canvas/PanelShop/ViewPort/Contents/ShopItemPre(Clone)[0]/Buy");
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[1]/BtnEquip");
        Play.EnterLevel(0);
        Weapon rocket = GM_L.bringWeas[0].wea;
        Weapon pistol = GM_L.bringWeas[1].wea;
        Incubator incu = new GameObject("Incubator").AddComponent<Incubator>();
        incu.isHave = true;

        GameObject pickup = (GameObject)Object.Instantiate(GM_L.rewardBulletPre, GM_L.player.position, Quaternion.identity);
        pickup.GetComponent<RewardBullet>().incu = incu;
        Play.Frames(2);

        Assert.Equal(6, rocket.nowCapacity);
        Assert.Equal("6", Play.Text("Canvas/Weapon0/CurBulletNum"));
        Assert.Equal(0, pistol.nowCapacity);
        Assert.False(incu.isHave);
        Assert.True(pickup == null);

        rocket.nowCapacity = rocket.maxCapacity;
        Object.Instantiate(GM_L.rewardBulletPre, GM_L.player.position, Quaternion.identity);
        Play.Frames(2);
        Assert.Equal(rocket.maxCapacity, rocket.nowCapacity);
        Play.NoErrors();
    }
}
