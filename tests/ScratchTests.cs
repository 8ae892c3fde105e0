using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchTests
{
    readonly ITestOutputHelper o;
    public ScratchTests(ITestOutputHelper o) { this.o = o; }
    static void Aim(string stick, Vector3 from, Vector3 target)
    {
        Vector3 dir = (target - from).normalized;
        StandIn.Drag(Play.Find(stick), new Vector2(dir.x, dir.y) * 100);
    }
    [Fact]
    public void Scratch()
    {
        Play.Start();
        Play.Click("Canvas/PanelShop/ViewPort/Contents/ShopItemPre(Clone)[0]/Buy");
        Play.Click("Canvas/PanelKnapsack/ViewPort/Contents/KnapItemPre(Clone)[1]/BtnEquip");
        Play.EnterLevel(0);
        StandIn.Drag(Play.Find("Canvas/MoveStrick"), new Vector2(100, 0));
        StandIn.Run(1);
        StandIn.Release(Play.Find("Canvas/MoveStrick"));
        Aim("Canvas/BulletStrick0", Vector3.zero, new Vector3(-1, 0));
        Play.Frames(2);
        StandIn.Release(Play.Find("Canvas/BulletStrick0"));
        StandIn.Run(2);
        EnemyBase enemy = GM_L.enemys[0];
        enemy.transform.position = new Vector3(4.48f, 2.56f);
        GM_L.player.position = new Vector3(1.92f, 2.56f);
        Aim("Canvas/MoveStrick", GM_L.player.position, enemy.transform.position);
        Play.Frames(1);
        StandIn.Release(Play.Find("Canvas/MoveStrick"));
        Aim("Canvas/BulletStrick1", GM_L.player.position, enemy.transform.position);
        var b = GM_L.playerBullets[0];
        for (int i = 0; i < 300; i++) { StandIn.Step(); 
        if (b != null) Aim("Canvas/BulletStrick1", b.transform.position, enemy.transform.position);
          if (i%10==0) o.WriteLine(i + " bullet " + (b == null ? "gone" : b.transform.position.ToString()) + " enemy " + enemy.transform.position + " hp " + enemy.hp + " player " + GM_L.player.position + " " + GM_L.player.Find("BulletCreatePos").position + " eb " + Play.All<EnemyBullet>().Count); }
        o.WriteLine(string.Join("\n", StandIn.Errors));
    }
}
