using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class V5Explore
{
    readonly ITestOutputHelper o;
    public V5Explore(ITestOutputHelper o) { this.o = o; }
    string P(Game g) => string.Join("\n", g.Screen.Split("\n").Where(l => l.StartsWith("CardActivationPanel") && !l.Contains("/List/")));

    [Fact]
    public void Early()
    {
        using var g = new Game();
        g.Do("wait 2", "click SkipTutorial", "wait 3", "click DailyPackButton", "click ClosePacksButton", "click BattleButton", "wait 1", "click card-repair", "click StartBattleButton", "wait 3", "click CardsButton", "click card-repair");
        o.WriteLine(P(g));
        var mine = Player.GetLocalPlayer().Towers[0];
        for (int i = 0; i < 12; i++) { g.Do(i == 2 ? "tap " + mine.name : mine.CanBeUpgraded ? "hold " + mine.name + " 0.6" : "wait 1"); o.WriteLine($"--- {i} {Time.time}\n" + P(g)); }
    }
}
