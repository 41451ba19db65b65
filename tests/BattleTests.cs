using System;
using System.Linq;
using System.Text.RegularExpressions;
using Telsafen.Kepler.Client.Storage;
using Xunit;

// Issue 13, job 3 (with issues 6 and 11): the card selection, then a bot match offline, or online through the time server.
public class BattleTests
{
    static Game Menu()
    {
        var g = new Game();
        g.Do("wait 2", "click SkipTutorial", "wait 2");
        return g;
    }

    static string Slots(Game g) => string.Join(",", Regex.Matches(g.Screen, @"Slot\d/Name: ""(\w+)""").Select(m => m.Groups[1].Value));

    [Fact]
    public void OfflinePickedAndDefaultCardsThenBotMatchEndsWithOneOwner()
    {
        using var offline = Game.Online(false);
        using var g = Menu();
        string s = g.Screen;
        Assert.Contains("OfflineBanner: \"Please check your internet connection.\"", s);
        Assert.Contains("MainButtons/BattleButton: [button]\n", s);
        Assert.DoesNotContain("DailyBonusBanner", s);

        g.Do("click DailyPackButton", "click ClosePacksButton", "click BattleButton", "wait 1",
            "click card-strike", "click card-repair", "click card-upgrade", "click card-fury", "wait 1");
        Assert.Equal("Strike,Repair,Upgrade", Slots(g)); // a fourth card does not fit
        g.Do("click Slot1", "wait 1"); // a slot gives its card back
        Assert.Equal("Repair,Upgrade", Slots(g));
        g.Do("click StartBattleButton", "wait 1");
        Assert.Matches("^Repair,Upgrade,(Strike|Fury)$", Slots(g)); // a default card fills the last slot
        g.Do("wait 2");
        s = g.Screen;
        Assert.Equal(3, Regex.Matches(s, @"CardActivationPanel\(Clone\)/List/card-\w+: ").Count);
        Assert.Contains("List/card-repair: ", s);
        Assert.Contains("List/card-upgrade: ", s);
        Assert.False(GameplayStorage.trophiesEnabledThisGame);

        g.Do("wait 120"); // three bots take the player's towers and each other's
        s = g.Screen;
        Assert.Contains("GameOver/Lose/Continue: [button]", s);
        var owners = Regex.Matches(s, @"MapSocket/Tower_\w+/UnitCount: .* colour (.*)").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(16, owners.Count);
        Assert.Single(owners.Distinct());
        Assert.NotEqual("white", owners[0]);
        g.Do("click Continue", "wait 2");
        Assert.Contains("MainButtons/BattleButton: [button]", g.Screen);
    }

    [Fact]
    public void OnlineSearchCountsDownCancelsAndFallsBackToBotMatch()
    {
        using var online = Game.Online(true);
        using var g = Menu();
        string s = g.Screen;
        Assert.Contains("DailyBonusBanner: \"Daily bonus ready", s); // due on the first day
        Assert.DoesNotContain("OfflineBanner", s);
        Assert.Contains("MainButtons/BattleButton: [button]\n", s);

        g.Do("click DailyPackButton", "click ClosePacksButton", "click BattleButton", "wait 1", "click StartBattleButton", "wait 4");
        Assert.Contains("Game starts in 8", g.Screen);
        g.Do("click CancelSearchButton", "wait 12"); // nobody searches any more
        s = g.Screen;
        Assert.DoesNotContain("ConnectingBanner", s);
        Assert.DoesNotContain("MapSocket", s);
        Assert.Contains("MainButtons/BattleButton: [button]", s);

        g.Do("click BattleButton", "wait 1", "click StartBattleButton", "wait 3");
        for (int left = 9; left > 0; left--, g.Do("wait 1"))
        {
            s = g.Screen;
            Assert.Contains("Found 1 of 4 players\nGame starts in " + left + "\"", s);
            Assert.Equal(left > 2, s.Contains("CancelSearchButton")); // no leaving just before the start
        }
        Assert.Contains("MapSocket/", g.Screen); // nobody came: a bot match
        Assert.True(GameplayStorage.trophiesEnabledThisGame);

        DailyBonus.userTimeCounter = DateTime.UtcNow.AddDays(1).ToString(); // as after a won bonus: not due
        g.Restart();
        g.Do("wait 2");
        Assert.DoesNotContain("DailyBonusBanner", g.Screen);
        Assert.False(DailyBonus.IsAvailable);
    }
}
