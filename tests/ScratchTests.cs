using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchTests
{
    readonly ITestOutputHelper o;
    public ScratchTests(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Scratch()
    {
        Play.Start();
        GameInformation.ownCharacters.AddRange(new[] { 1, 2, 3, 4 });
        GameInformation.currentCharacter = 4;
        Play.Menu();
        Play.EnterLevel(0);
        Play.Click("Canvas/Skill");
        GameObject turret = Play.All<Skill5_Supporting>()[0].gameObject;
        GM_L.enemys[0].transform.position = turret.transform.position + new Vector3(1, 0);
        for (int i = 0; i < 150; i++) { StandIn.Step(); if (i % 10 == 0) o.WriteLine(i + " turret " + turret.transform.position + " enemy " + GM_L.enemys[0].transform.position + " hp " + GM_L.enemys[0].hp + " nwb " + Play.All<NoWeaBullet>().Count); }
        o.WriteLine(string.Join("\n", StandIn.Errors));
    }
}
