using System.Linq;
using Telsafen.Kepler.Client.Storage;
using Xunit;
using Xunit.Abstractions;

public class MatchTests
{
    readonly ITestOutputHelper o;
    public MatchTests(ITestOutputHelper o) { this.o = o; }
    static Player Me => Player.GetLocalPlayer();

    static Game Match()
    {
        var g = new Game();
        g.Do("wait 2", "click SkipTutorial", "wait 3", "click DailyPackButton", "click ClosePacksButton", "click BattleButton", "wait 1", "click StartBattleButton", "wait 3");
        return g;
    }

    [Fact]
    public void Explore()
    {
        using var g = Match();
        o.WriteLine("me " + Me.playerId + " " + Me.PhotonUserID + " towers " + string.Join(",", Me.Towers.Select(t => t.name)));
        foreach (var p in Player.GetAll()) o.WriteLine(p.playerName + " " + p.playerId + " " + p.PhotonUserID + " " + string.Join(",", p.Towers.Select(t => t.name)));
        void Show(string what) { o.WriteLine("== " + what + " t=" + UnityEngine.Time.time + " sel=" + Me.SelectedTowerCount); o.WriteLine(string.Join("\n", g.Screen.Split('\n').Where(l => l.Contains("MapSocket") || l.Contains("Unit")))); }
        Tower T(string n) => Tower.GetAll().First(t => t.name == n);
        void Scr(string what) { o.WriteLine("== " + what + " t=" + UnityEngine.Time.time + " friend=" + Me.FriendPhotonUserID + " taunt=" + GameplayStorage.lastTauntTime); o.WriteLine(string.Join("\n", g.Screen.Split('\n').Where(l => !l.Contains("CardActivation") && !l.Contains("PlayerUI/PlayerUI")))); }
        g.Do("wait 2", "hold Tower_12_0 0.6", "click AddAlliance", "wait 0.5");
        while (UnityEngine.Time.time < 500 && !g.Screen.Contains("GameOver"))
        {
            var up = Me.Towers.FirstOrDefault(t => t.CanBeUpgraded);
            g.Do(up != null ? "hold " + up.name + " 0.6" : "wait 0.5");
        }
        Scr("end");
        foreach (var p in Player.GetAll()) o.WriteLine(p.playerName + " " + p.TowerCount);
    }
}
