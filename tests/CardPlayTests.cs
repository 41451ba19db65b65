using System;
using System.IO;
using System.Linq;
using Assets.TowarIO.Scripts.Cards;
using Assets.TowarIO.Scripts.Cards.Gameplay;
using Telsafen.Kepler.Photon;
using UnityEngine;
using Xunit;

// Cards in a match: played from the card panel after their rarity's delay, on valid targets only, and what each one does.
public class CardPlayTests
{
    static Player Me => Player.GetLocalPlayer();
    static Tower Mine => Me.Towers.First();
    // The neutral towers, the nearest to the player's first.
    static Tower[] Free => Tower.GetAll().Where(t => !t.HasOwner).OrderBy(t => (t.transform.position - Mine.transform.position).magnitude).ToArray();
    static Tower Foe => Tower.GetAll().First(t => t.HasOwner && !Me.Owns(t));
    static string ListItem(string card) => "CardActivationPanel(Clone)/List/" + card + ":";

    // A bot match with these cards chosen (the account already owns them) and the card panel open.
    static Game Match(params string[] cards)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "gamesparks.json"),
            "{\"Goods\":{" + string.Join(",", cards.Select(c => $"\"{c.Replace('-', '_')}\":1")) + "}}");
        var g = new Game(dir);
        g.Do("wait 2", "click SkipTutorial", "wait 3", "click DailyPackButton", "click ClosePacksButton", "click BattleButton", "wait 1");
        return Begin(g, cards);
    }

    static Game Begin(Game g, string[] cards)
    {
        foreach (string c in cards) g.Do("click " + c, "wait 0.5");
        g.Do("click StartBattleButton", "wait 3", "click CardsButton");
        return g;
    }

    // Plays on, as a careful player, until the card's rarity delay has passed: upgrades its tower whenever it is full
    // (but not while a card is picked, when a tap on the tower would aim the card).
    static void Ready(Game g, string card)
    {
        float delay = ServiceLocator.Get<CardService>().GetCard(card).Rarity.DelayBeforeAvailable;
        while (UnityEngine.Object.FindObjectOfType<TowarIOGameManager>().MatchDuration < delay + 0.1f)
            g.Do(Mine.CanBeUpgraded && !g.Screen.Contains("Preview/Name") ? "hold " + Mine.name + " 0.6" : "wait 0.5");
    }

    // Picks the card, then its targets (by default, as its kind asks: one of mine, any, or two alike) or its activation button.
    static void Use(Game g, string card, params Tower[] targets)
    {
        var kind = ServiceLocator.Get<CardService>().GetCard(card).Prefab.GetComponent<CardBehaviourBase>();
        if (targets.Length == 0) targets = kind.TargetTowersRequired == 2 ? Free : new[] { kind.ValidTargets == CardBehaviourBase.ValidTargetCategory.MyTowers ? Mine : Free[0] };
        g.Do("click " + card);
        Assert.Contains("CardActivationPanel(Clone)/Preview/Name", g.Screen);
        if (kind.TargetTowersRequired == 0) g.Do("click ActivateButton");
        foreach (Tower t in targets.Take(kind.TargetTowersRequired)) g.Do("tap " + t.name);
    }

    [Theory]
    [InlineData("card-repair")]
    [InlineData("card-strike")]
    [InlineData("card-upgrade")]
    [InlineData("card-fury")]
    [InlineData("card-fire")]
    [InlineData("card-downgrade")]
    [InlineData("card-poison")]
    [InlineData("card-hide")]
    [InlineData("card-teleport")]
    [InlineData("card-napalm")]
    [InlineData("card-earthquake")]
    [InlineData("card-max-level")]
    [InlineData("card-reset")]
    [InlineData("card-stealth")]
    [InlineData("card-obelisk")]
    public void EachCardTakesEffectAndIsUsedUp(string card)
    {
        using Game g = Match(card);
        Ready(g, card);
        Tower mine = Mine, foe = Foe;
        Tower[] near = Free, targets = card switch
        {
            "card-strike" => new[] { foe },
            "card-fury" => near.Take(1).ToArray(),
            "card-teleport" => near.Take(2).ToArray(),
            _ => new[] { mine }
        };
        int units = targets[0].UnitCount, level = mine.TowerLevel;
        var others = Tower.GetAll().Where(t => !Me.Owns(t)).ToDictionary(t => t, t => (t.UnitCount, t.TowerLevel));
        Vector3 camera = Camera.main.transform.position;
        Use(g, card, targets);
        if (card == "card-earthquake")
        {
            // Each other tower loses 5 or more units, or a level when it falls to none.
            Assert.All(others, o => Assert.True(o.Key.UnitCount <= Math.Max(0, o.Value.UnitCount - 5) || o.Key.TowerLevel < o.Value.TowerLevel));
            Assert.True(mine.UnitCount >= units);
        }
        g.Do("wait 1.1");
        switch (card)
        {
            case "card-repair": Assert.True(mine.UnitCount >= units + 10); break;
            case "card-strike": Assert.True(foe.UnitCount <= Math.Max(0, units - 15) + 1); break;
            case "card-upgrade": Assert.Equal(level + 1, mine.TowerLevel); break;
            case "card-fury": Assert.Contains(UnityEngine.Object.FindObjectsOfType<Unit>(), u => Me.Owns(u)); break;
            case "card-downgrade": Assert.True(level > 0); Assert.Equal(level - 1, mine.TowerLevel); break;
            case "card-fire":
            case "card-napalm":
                g.Do("wait 3");
                Assert.Equal(card == "card-fire" ? FireType.Fire : FireType.Napalm, mine.GetComponent<TowerFire>().FireType);
                Assert.True(mine.UnitCount < units - 1);
                break;
            case "card-poison": g.Do("wait 3"); Assert.True(mine.UnitCount < units - 5); break;
            case "card-hide": Assert.True(Me.HideCountBelowUnits && !Me.HideCountBelowTowers); break;
            case "card-stealth": Assert.True(Me.HideCountBelowUnits && Me.HideCountBelowTowers); break;
            case "card-teleport":
                g.Do("wait 1.5");
                Assert.True(near[0].UnitCount <= 1);
                g.Do("wait 2");
                Assert.True(near[1].UnitCount >= units + 9);
                break;
            case "card-max-level": Assert.Equal(4, mine.TowerLevel); break;
            case "card-reset": Assert.All(Tower.GetAll(), t => Assert.Equal(0, t.TowerLevel)); break;
            case "card-obelisk":
                // It stands on the tower for 15 seconds; the units sent against it meanwhile do it no harm.
                Assert.Equal(mine, UnityEngine.Object.FindObjectOfType<Obelisk>().Tower);
                g.Do("wait 15");
                Assert.Null(UnityEngine.Object.FindObjectOfType<Obelisk>());
                Assert.True(mine.UnitCount >= units && Me.Owns(mine));
                break;
        }
        g.Do("wait 2.1");
        Assert.DoesNotContain(ListItem(card), g.Screen);
        Assert.Equal(camera, Camera.main.transform.position); // the earthquake's shake ends where it began
    }

    [Fact]
    public void CardWaitsForItsDelayAndTakesOnlyValidTargets()
    {
        using Game g = Match("card-repair", "card-teleport");
        // The two chosen cards and one default fill the panel's list.
        Assert.Equal(GameSettings.CardsPerBattle, g.Screen.Split('\n').Count(l => l.StartsWith("CardActivationPanel(Clone)/List/") && l.EndsWith(": [button]")));
        // Too early: the list counts down, the picked card shows its timer, and a tap on a tower plays nothing.
        Assert.Contains("List/card-repair/Countdown: \"0:0", g.Screen);
        g.Do("click card-repair");
        Assert.Matches("CardActivationPanel\\(Clone\\)/Timer: \"\\d+\"", g.Screen);
        Assert.DoesNotContain("CardActivationPanel(Clone)/Action", g.Screen);
        int units = Mine.UnitCount;
        g.Do("tap " + Mine.name, "wait 1.1");
        Assert.True(Mine.UnitCount < units + 10);
        // Once ready it asks for one of the player's towers: another tower is not taken, the player's own is.
        Ready(g, "card-repair");
        Assert.Contains("CardActivationPanel(Clone)/Action: \"Tap one of your towers to repair it.\"", g.Screen);
        g.Do("tap " + Foe.name, "wait 1.1");
        Assert.Contains("CardActivationPanel(Clone)/Action", g.Screen);
        Assert.Contains(ListItem("card-repair"), g.Screen);
        units = Mine.UnitCount;
        g.Do("tap " + Mine.name, "wait 1.1");
        Assert.True(Mine.UnitCount >= units + 10);
        // Teleport takes two towers of one owner: a tower of another owner between them is passed over.
        Ready(g, "card-teleport");
        Tower[] near = Free;
        units = near[0].UnitCount + near[1].UnitCount;
        g.Do("click card-teleport", "tap " + near[0].name, "tap " + Foe.name);
        Assert.Contains("CardActivationPanel(Clone)/Action", g.Screen);
        g.Do("tap " + near[1].name, "wait 4.6");
        Assert.True(near[0].UnitCount <= 2 && near[1].UnitCount >= units - 1);
    }

    [Fact]
    public void ACardsTargetTapSendsNoUnits()
    {
        using Game g = Match("card-strike");
        Ready(g, "card-strike");
        g.Do("tap " + Mine.name);
        Assert.Equal(1, Me.SelectedTowerCount);
        Use(g, "card-strike", Free[0]);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Unit>(), u => Me.Owns(u));
    }

    [Fact]
    public void CardFromAPackIsShownOwnedPlayedAndSpent()
    {
        using var g = new Game();
        g.Do("wait 2", "click SkipTutorial", "wait 3", "click DailyPackButton", "wait 1");
        for (int i = 0; i < 10 && !g.Screen.Contains("NextButton:"); i++) g.Do("click PackButton", "wait 0.5");
        for (int i = 0; i < 10 && g.Screen.Contains("NextButton:"); i++) g.Do("click NextButton", "wait 1");
        var inventory = ServiceLocator.Get<ICardInventory>();
        CardAsset card = Content.Cards.First(c => c.Rarity.NameKey == "rarity-rare" && inventory.GetNumberOwned(c) > 0);
        int owned = inventory.GetNumberOwned(card);
        g.Do("click ClosePacksButton", "click ControlPanel/CardsButton", "click " + card.NameKey);
        Assert.Contains("CardInfoPanel(Clone)/Timer: \"Usable after 30 seconds\"", g.Screen);
        g.Do("click CloseInfoButton", "click CloseCollectionButton", "click BattleButton", "wait 1");
        Begin(g, new[] { card.NameKey });
        Ready(g, card.NameKey);
        Use(g, card.NameKey);
        g.Do("wait 2.1");
        Assert.Equal(owned - 1, inventory.GetNumberOwned(card));
        Assert.DoesNotContain(ListItem(card.NameKey), g.Screen);
    }

    [Fact]
    public void ASpentCardIsNoLongerOffered()
    {
        using Game g = Match("card-poison");
        Ready(g, "card-poison");
        Use(g, "card-poison", Mine);
        g.Do("wait 2.1", "click LeaveButton", "wait 3", "click ControlPanel/CardsButton");
        Assert.DoesNotContain("card-poison", g.Screen);
        g.Do("click CloseCollectionButton", "click BattleButton", "wait 1");
        Assert.DoesNotContain("card-poison", g.Screen);
    }
}
