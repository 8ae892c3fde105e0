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
        GameInformation.levels.Add(new LevelInfo(3, false, false, false, false));
        Play.EnterLevel(3);
        foreach (var eb in GM_L.enemys) o.WriteLine(eb.name + " " + eb.hp + " " + eb.maxHp + " " + eb.damage);
        o.WriteLine(string.Join("\n", StandIn.Errors));
    }
}
