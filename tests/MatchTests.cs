/*
 * Starts a bot match on a fresh account through Match, then plays it with Game.Do commands (tap,
 * hold, click, drag, pinch, wait). Each test checks both the screen text and game objects read
 * directly: players, towers, units and the static GameplayStorage values. Match writes the
 * account's trophies into gamesparks.json, turns the time server on only while it runs, and leaves
 * the player holding Tower_12_9. PlayOn plays a match to its end, or until a given condition
 * holds, as a player who upgrades any full tower.
 */
using System;
using System.IO;
using System.Linq;
using Telsafen.Kepler.Client.Storage;
using Xunit;

// Issue 13 job 4 (without the cards), issues 10, 11, 18 and 20: a bot match on BattleOne, played as a player; the player
// starts at Tower_12_9, its neighbours on the roads are Tower_12_6 and Tower_8_9, the bot Kazenmi at Tower_12_0.
public class MatchTests
{
    static Player Me => Player.GetLocalPlayer();
    /// <summary>
    /// First throws when no tower has the name, failing the test at once.
    /// </summary>
    static Tower T(string name) => Tower.GetAll().First(t => t.name == name);

    // From the first start to a bot match: offline (no time server), or online after the search countdown.
    static Game Match(bool online = false, int trophies = 0)
    {
        // Disposed when Match returns, which restores the time server setting after the online
        // search is already over.
        using var time = Game.Online(online);
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "gamesparks.json"), "{\"Trophies\":" + trophies + "}");
        var g = new Game(dir);
        // A static value outlives each game in the test process, so a taunt from an earlier test
        // could otherwise still hold the cooldown.
        GameplayStorage.lastTauntTime = -1000f; // no taunt yet, as in a new process
        // Online, thirteen seconds cover the search countdown before the bot match; offline, three
        // seconds are enough.
        g.Do("wait 2", "click SkipTutorial", "wait 3", "click DailyPackButton", "click ClosePacksButton", "click BattleButton", "wait 1",
            "click StartBattleButton", online ? "wait 13" : "wait 3");
        Assert.True(Me.Owns(T("Tower_12_9")));
        return g;
    }

    // The screen's colour of a tower's label: its owner's colour.
    static string Colour(Game g, string tower) => g.Screen.Split('\n').First(l => l.Contains(tower + "/UnitCount")).Split(" colour ")[1];

    // Plays on, upgrading a full tower, until the match ends or the condition holds.
    static void PlayOn(Game g, Func<bool> until = null)
    {
        // Stops at 600 seconds of game time, so a match that never ends cannot loop forever; a
        // null condition counts as false.
        while (UnityEngine.Time.time < 600 && !g.Screen.Contains("GameOver/") && !(until?.Invoke() ?? false))
        {
            Tower full = Me.Towers.FirstOrDefault(t => t.CanBeUpgraded);
            // A 0.6-second hold on a full tower upgrades it, as the first test shows; with no
            // tower full, half a second passes instead.
            g.Do(full != null ? "hold " + full.name + " 0.6" : "wait 0.5");
        }
    }

    [Fact]
    public void TowersSelectedTakenReinforcedUpgradedAndPercentSent()
    {
        using var g = Match();
        g.Do("wait 9", "hold Tower_12_9 0.6"); // full: a hold upgrades it
        Assert.Equal(1, T("Tower_12_9").TowerLevel);
        g.Do("tap Tower_12_9");
        Assert.Equal(1, Me.SelectedTowerCount);
        // The pause keeps this second tap apart from the first; back to back, two taps count as a
        // double tap, as further down.
        g.Do("wait 0.3", "tap Tower_12_9");
        Assert.Equal(0, Me.SelectedTowerCount);

        // Selected, then a tap on the neutral neighbour: 20 units along the road take it.
        g.Do("wait 15", "tap Tower_12_9", "tap Tower_8_9", "wait 1");
        string mine = Colour(g, "Tower_12_9");
        // One second after leaving Tower_12_9, the group of 20 is at (11, 9), one step along the
        // road, in the player's colour.
        Assert.Contains("UnitSocket(Clone)/UnitCount: \"20\" at (11, 9) colour " + mine, g.Screen);
        g.Do("wait 3");
        Assert.Equal(mine, Colour(g, "Tower_8_9"));

        // A double tap on an own tower brings the selected tower's units there, above a level-1 tower's most.
        g.Do("wait 5", "tap Tower_12_9", "tap Tower_8_9", "tap Tower_8_9");
        // All of the selected tower's units leave at once.
        Assert.Equal(0, T("Tower_12_9").UnitCount);
        g.Do("wait 4");
        Assert.True(T("Tower_8_9").UnitCount > GameplayStorage.LevelOne);

        g.Do("click Send50", "tap Tower_8_9", "tap Tower_8_6");
        Unit half = UnityEngine.Object.FindObjectsOfType<Unit>().Single(u => Me.Owns(u));
        // An integer check that the group holds half, rounded down. From 31 units, 15 leave and 16
        // stay, and (15 + 16) / 2 = 15.
        Assert.Equal(half.UnitCount, (half.UnitCount + T("Tower_8_9").UnitCount) / 2);
        g.Do("click Send25");
        // percentUnits is 4 after Send25 and 1 after Send100, so the larger the share, the smaller
        // the value.
        Assert.Equal(4, Me.percentUnits);
        g.Do("click Send100");
        Assert.Equal(1, Me.percentUnits);
        Assert.Contains("CggIytPu7FMQAhAV", GooglePlayGames.PlayGamesPlatform.Instance.Achievements.Keys); // on to 500 captured towers
    }

    [Fact]
    public void DragStopsAtTheMapsEdgesAndPinchZoomsWithinTheLimits()
    {
        using var g = Match();
        Assert.Contains("camera at (5.5, 16, 2.5) fov 27", g.Screen);
        g.Do("drag 100 0");
        // A drag of 100 along x moves the camera one unit back along x, from 5.5 to 4.5.
        Assert.Contains("camera at (4.5, 16, 2.5) fov 27", g.Screen);
        g.Do("drag 5000 5000");
        Assert.Contains("camera at (-6.5, 16, 2.5)", g.Screen);
        g.Do("drag -10000 -10000");
        // The drags stop x at -6.5 one way and 5.5 the other, and z at -6.5, while the height
        // stays 16.
        Assert.Contains("camera at (5.5, 16, -6.5)", g.Screen);
        g.Do("pinch 2");
        // Pinch 2 narrows the field of view from 27 to 18.
        Assert.Contains("fov 18", g.Screen);
        g.Do("pinch 0.5");
        Assert.Contains("fov 27", g.Screen); // 26 + one tower
    }

    [Fact]
    public void AFingerLeftFromAPinchNeitherDragsNorZoomsByItsOldPlace()
    {
        using var g = Match();
        // Two fingers 200 apart, then finger 0 lifts: finger 1 stays, then a new finger lands 400 from it.
        void Touch(params float[] xs)
        {
            // Every finger is reported as moving at height 300; only which fingers exist changes
            // between calls.
            UnityEngine.Input.SetTouches(xs.Select(x => new UnityEngine.Touch { position = new UnityEngine.Vector2(x, 300), phase = UnityEngine.TouchPhase.Moved }).ToArray());
            g.Do("wait 0.1");
        }
        Touch(300, 500);
        Touch(500);
        Touch(500, 100);
        // With all fingers lifted, the camera must be exactly where the match put it.
        Touch();
        Assert.Contains("camera at (5.5, 16, 2.5) fov 27", g.Screen);
    }

    [Fact]
    public void ATowerSetOnFireTwiceBurnsOnce()
    {
        using var g = Match();
        Tower t = T("Tower_12_9");
        g.Do("wait 8");
        TowerFire.ApplyFire(t);
        g.Do("wait 0.1"); // it makes no more units while it burns
        int units = t.UnitCount;
        g.Do("wait 1.4");
        TowerFire.ApplyFire(t);
        g.Do("wait 1.8");
        // From the reading, 1.4 + 1.8 = 3.2 seconds pass and exactly three FireDPS are lost, so
        // the second ApplyFire added no second burn.
        Assert.Equal(units - 3 * GameSettings.FireDPS, t.UnitCount);
    }

    [Fact]
    public void EnemyTowerPopUpAsksAndBreaksAllianceAndTaunts()
    {
        using var g = Match();
        // Players are found through the owners of their start towers.
        Player bot = Player.GetPlayer(T("Tower_12_0").OwnerId), other = Player.GetPlayer(T("Tower_0_9").OwnerId);
        g.Do("wait 2", "hold Tower_12_0 0.6");
        Assert.Contains("PopUp(Clone)/AddAlliance", g.Screen);
        Assert.DoesNotContain("RemoveAlliance", g.Screen);
        g.Do("click AddAlliance", "wait 0.5"); // the bot accepts: nobody has a friend yet
        Assert.Equal(bot.PhotonUserID, Me.FriendPhotonUserID);
        Assert.Equal(Me.PhotonUserID, bot.FriendPhotonUserID);
        Assert.Contains("AllianceNotification(Clone)/SecondPlayer: \"" + bot.playerName, g.Screen);
        Assert.DoesNotContain("PopUp(Clone)", g.Screen);

        g.Do("hold Tower_0_9 0.6", "click AddAlliance", "wait 0.5"); // declined: the player has a friend
        Assert.Equal(bot.PhotonUserID, Me.FriendPhotonUserID);
        Assert.Null(other.FriendPhotonUserID);

        g.Do("wait 3", "hold Tower_12_0 0.6");
        // An ally's tower offers to break the alliance instead.
        Assert.DoesNotContain("AddAlliance", g.Screen);
        g.Do("click RemoveAlliance", "wait 0.5");
        Assert.Null(Me.FriendPhotonUserID);
        Assert.Null(bot.FriendPhotonUserID);

        g.Do("wait 3", "hold Tower_12_0 0.6", "click Taunt");
        // Equal to the time of the taunt to one decimal place.
        Assert.Equal(UnityEngine.Time.time, GameplayStorage.lastTauntTime, 1);
        Assert.True(T("Tower_12_0").transform.Find("particleTaunt").gameObject.activeSelf);
        g.Do("hold Tower_12_0 0.6", "click ClosePopUp", "wait 1");
        Assert.DoesNotContain("PopUp(Clone)", g.Screen);
    }

    [Fact]
    public void ATauntWithinTheCooldownActivatesNoFury()
    {
        using var g = Match();
        g.Do("hold Tower_12_0 0.6", "click Taunt");
        float first = GameplayStorage.lastTauntTime;
        g.Do("wait 4", "hold Tower_12_0 0.6", "click Taunt", "wait 1");
        // Four seconds after the first taunt, a second is refused and the recorded time is kept,
        // while the pop-up still closes.
        Assert.Equal(first, GameplayStorage.lastTauntTime);
        Assert.DoesNotContain("PopUp(Clone)", g.Screen);
        g.Do("wait 6", "hold Tower_12_0 0.6", "click Taunt");
        // About ten seconds after the first, a taunt is taken again.
        Assert.True(GameplayStorage.lastTauntTime > first);
    }

    [Fact]
    public void UnitsSentToAnAllysTowerReinforceIt()
    {
        using var g = Match();
        string bot = T("Tower_12_0").OwnerId;
        g.Do("wait 2", "hold Tower_12_0 0.6", "click AddAlliance", "wait 0.5");
        Tower ally = T("Tower_12_6");
        ally.TowerCapture(bot); // as if the ally had taken it
        int sent = T("Tower_12_9").UnitCount;
        g.Do("tap Tower_12_9", "tap Tower_12_6", "wait 3");
        Assert.Equal(bot, ally.OwnerId);
        // The tower keeps the ally as owner and gains at least all the units sent, which add to it
        // instead of fighting it.
        Assert.True(ally.UnitCount >= sent);
    }

    [Fact]
    public void AllianceBannerFromAnotherPlayerIsAcceptedOrDeclined()
    {
        using var g = Match();
        Player a = Player.GetPlayer(T("Tower_0_9").OwnerId), b = Player.GetPlayer(T("Tower_0_0").OwnerId);
        a.photonView.RPC("AddToAlliance", PhotonTargets.All, Me.PhotonUserID, a.PhotonUserID); // as its client would ask
        g.Do("wait 0.1");
        Assert.Contains("AllianceRequest(Clone)/PanelParent/PlayerName: \"" + a.playerName, g.Screen);
        g.Do("click Accept", "wait 0.5");
        Assert.Equal(a.PhotonUserID, Me.FriendPhotonUserID);
        Assert.Equal(Me.PhotonUserID, a.FriendPhotonUserID);
        Assert.DoesNotContain("AllianceRequest", g.Screen);
        b.photonView.RPC("AddToAlliance", PhotonTargets.All, Me.PhotonUserID, b.PhotonUserID);
        // The second request is declined, and the player keeps the first ally.
        g.Do("wait 0.1", "click Decline", "wait 0.5");
        Assert.Equal(a.PhotonUserID, Me.FriendPhotonUserID);
        Assert.DoesNotContain("AllianceRequest", g.Screen);
    }

    [Fact]
    public void MiniMapShowsOwnersPlayerListRanksAndLeaveGoesToMenu()
    {
        using var g = Match();
        g.Do("click MiniMapButton");
        var cells = UnityEngine.Object.FindObjectOfType<MiniMap>().GetComponentsInChildren<UnityEngine.UI.Image>();
        void Owners() => Assert.All(Tower.GetAll(), t => Assert.Equal(PlayerColorMapping.GetColor(t.OwnerId),
            cells[(GameplayStorage.MapSizeZ - 1 - (int)t.transform.position.z) * GameplayStorage.MapSizeX + (int)t.transform.position.x].color));
        Owners();
        g.Do("wait 40"); // the bots take towers
        // More than four owned towers shows the bots have taken some, so the second check sees
        // changed owners.
        Assert.True(Tower.GetAll().Count(t => t.HasOwner) > 4);
        Owners();
        g.Do("click MiniMapClose", "click PlayerListButton");
        string[] names = g.Screen.Split('\n').Where(l => l.Contains("PlayerBoard(Clone)/Name")).ToArray();
        // The board lists players by unit count, most first.
        Assert.Equal(Player.GetAll().OrderByDescending(p => p.UnitCount).Select(p => p.playerName), names.Select(l => l.Split('"')[1]));
        g.Do("click PlayerListClose", "click SurrenderButton", "click LeaveButton", "wait 3"); // the question left open
        Assert.Contains("MainButtons/BattleButton", g.Screen);
        // A new match after leaving asks the surrender question afresh.
        g.Do("click BattleButton", "wait 1", "click StartBattleButton", "wait 3", "click SurrenderButton");
        Assert.Contains("Message: \"Surrender now?", g.Screen);
    }

    [Fact]
    public void SurrenderAsksFirstThenLosesWithoutTrophies()
    {
        using var g = Match();
        g.Do("click SurrenderButton");
        Assert.Contains("Message: \"Surrender now? It is early", g.Screen);
        g.Do("click CancelButton");
        // The first question warns that it is early; after SurrenderPenaltyTime the question is
        // asked plainly.
        PlayOn(g, () => Telsafen.Kepler.Photon.TowarIOGameManager.Instance.MatchDuration > GameSettings.SurrenderPenaltyTime);
        g.Do("click SurrenderButton");
        Assert.False(Me.Surrendered);
        Assert.Contains("Message: \"Do you really want to surrender?", g.Screen);
        g.Do("click ConfirmButton", "wait 1");
        Assert.True(Me.Surrendered);
        // Surrender leaves the player's start tower neutral.
        Assert.False(T("Tower_12_9").HasOwner);
        Assert.Contains("GameOver/Lose/Continue", g.Screen);
        Assert.DoesNotContain("CupText", g.Screen); // offline: no trophies
        g.Do("click Continue", "wait 3");
        Assert.Contains("MainButtons/BattleButton", g.Screen);
    }

    [Fact]
    public void WinWithAnAllyGivesTrophiesDoubledByTheAd()
    {
        using var g = Match(online: true);
        g.Do("wait 2", "hold Tower_12_0 0.6", "click AddAlliance");
        PlayOn(g);
        // The trophies are added when the win shows, before any doubling.
        Assert.Contains("GameOver/Win/WinBattle/WinCups/CupText: \"+3\"", g.Screen);
        Assert.Equal(3, GameplayStorage.Trophies);
        g.Do("click DoubleCups", "wait 0.5");
        // The ad doubles the win's 3 to 6, and its button goes away.
        Assert.Contains("CupText: \"+6\"", g.Screen);
        Assert.DoesNotContain("DoubleCups", g.Screen);
        g.Do("click Continue", "wait 3");
        Assert.Contains("Trophies: \"6\"", g.Screen);
    }

    [Fact]
    public void WinWithThirtyTrophiesAsksForARating()
    {
        using var g = Match(online: true, trophies: 30);
        g.Do("wait 2", "hold Tower_12_0 0.6", "click AddAlliance");
        PlayOn(g);
        // With 30 trophies, a win shows a rating panel in place of the doubling button.
        Assert.Contains("GameOver/RatePanel/RateButton", g.Screen);
        Assert.DoesNotContain("DoubleCups", g.Screen);
        g.Do("click RateButton");
        Assert.Equal(1, GameplayStorage.Rated);
    }

    [Fact]
    public void LossGivesTrophiesByRankDoubledByTheAd()
    {
        using var g = Match(online: true);
        PlayOn(g);
        Assert.Contains("GameOver/Lose/LoseBattle/LoseCups/CupText: \"+1\"", g.Screen); // third: two bots still hold towers
        g.Do("click DoubleCups", "wait 0.5", "click Continue", "wait 3");
        // The loss's 1 trophy is doubled to 2 on the account.
        Assert.Contains("Trophies: \"2\"", g.Screen);
    }
}
