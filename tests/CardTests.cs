/*
 * Drives the game as a player through Game.Do commands and checks the screen text from
 * Game.Screen, plus a few static stores read directly. Tests that need an account with goods get
 * one from Player, which writes gamesparks.json into a new temporary data folder before the game
 * starts there. The backend account therefore begins with those goods. Count and Cards turn screen
 * lines into numbers, and restarts on the same folder check what persists between runs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Telsafen.Kepler.Client.Storage;
using UnityEngine.Purchasing;
using Xunit;

// Issue 13 job 5: the card collection, card packs (daily, opened, reviewed, bought) and the backend's errors and trophies.
public class CardTests
{
    /// <summary>
    /// Each card on the opened pack's review list gives one screen line starting with this path, so
    /// Cards counts cards by counting this text.
    /// </summary>
    const string Review = "ReviewOpenedCardPackPanel(Clone)/Cards/List/Card(Clone)/Name:";

    /// <summary>
    /// Reads the first label: "digits" on the screen, so Packs: "1" gives 1. With no such line the
    /// group is empty and int.Parse throws, failing the test.
    /// </summary>
    static int Count(string screen, string label) => int.Parse(Regex.Match(screen, Regex.Escape(label) + ": \"(\\d+)\"").Groups[1].Value);
    static int Cards(string screen) => Regex.Matches(screen, Regex.Escape(Review)).Count;

    // A player whose backend account holds these goods, past the tutorial and the day's pack panel, in the menu.
    static Game Player(string goods, params string[] more)
    {
        // Each call gets its own folder, so accounts never mix between tests. The goods text goes
        // into the JSON object as it is, so callers pass quoted pairs such as "card_fire":2, and
        // an empty string gives an account with no goods.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "gamesparks.json"), "{\"Goods\":{" + goods + "}}");
        var g = new Game(dir);
        g.Do("wait 2", "click SkipTutorial", "wait 2");
        g.Do(more);
        return g;
    }

    static void Taps(Game g, int n) { for (int i = 0; i < n; i++) g.Do("click PackButton"); }

    [Fact]
    public void DailyPackIsOpenedByTapsThenReviewedCardByCard()
    {
        using var g = new Game();
        g.Do("wait 2", "click SkipTutorial", "wait 2");
        Assert.Contains("DailyCardPackPanel(Clone)/Reward: \"Welcome back! Here is your daily free card pack.\"", g.Screen);
        Assert.Equal(1, Count(g.Screen, "Packs"));
        g.Do("click DailyPackButton", "wait 0.5");
        // Four taps leave the pack closed and still counted; the fifth opens it.
        Taps(g, 4);
        Assert.Equal(1, Count(g.Screen, "Packs"));
        Taps(g, 1);
        Assert.Contains("ClosePacksButton: [button, disabled]", g.Screen); // until the pack is revealed
        Assert.Equal(0, Count(g.Screen, "Packs"));
        g.Do("wait 3");
        string s = g.Screen;
        Assert.Equal(5, Cards(s));
        Assert.Equal(5, UnityEngine.Object.FindObjectOfType<ReviewOpenedCardPackPanel>().GetComponentInChildren<ScrollSnapRect>().Pages.Count); // one page a card
        Assert.Equal(5, Count(s, "rarity-rare-count") + Count(s, "rarity-legendary-count"));
        Assert.Contains("PackButton: [button, disabled]", s);
        int clicks = 0;
        while (!g.Screen.Contains("NextButton/Label: \"Done\"") && clicks++ < 10) g.Do("click NextButton", "wait 0.6");
        Assert.Equal(4, clicks); // the first card turns by itself
        g.Do("click NextButton", "wait 0.5");
        Assert.DoesNotContain("ReviewOpenedCardPackPanel", g.Screen);

        g.Restart(); // the same day: no second pack
        g.Do("wait 2");
        Assert.DoesNotContain("DailyCardPackPanel", g.Screen);
        Assert.Equal(0, Count(g.Screen, "Packs"));
        Assert.Equal(5, Count(g.Screen, "rarity-rare-count") + Count(g.Screen, "rarity-legendary-count"));
    }

    [Fact]
    public void CollectionListsOwnedCardsByRarityAndShowsACardsDetails()
    {
        // A good that no card of this version matches is passed over.
        using var g = Player("\"card_retired\":1,\"card_fire\":2,\"card_napalm\":1", "click DailyPackButton", "click ClosePacksButton");
        // Copies are counted: two of card_fire make the rare count 2, and the one card_napalm
        // makes the legendary count 1.
        Assert.Equal(2, Count(g.Screen, "rarity-rare-count"));
        Assert.Equal(1, Count(g.Screen, "rarity-legendary-count"));
        g.Do("click CardsButton", "wait 0.5");
        Assert.Contains("OpenCardPacksPanel", g.Screen); // a pack is owned: the pack panel comes first
        g.Do("click ClosePacksButton", "wait 0.5");
        string s = g.Screen;
        // Basic cards are listed though the account holds none, with an infinity sign as their
        // quantity.
        Assert.Contains("Lists/Content/rarity-basic/card-repair/QuantityBox/Quantity: \"<size=60>∞</size>\"", s);
        Assert.Contains("Lists/Content/rarity-rare/card-fire/QuantityBox/Quantity: \"2\"", s);
        Assert.Contains("Lists/Content/rarity-legendary/card-napalm/QuantityBox/Quantity: \"1\"", s);
        Assert.DoesNotContain("card-poison", s);
        g.Do("click card-fire", "wait 0.5");
        s = g.Screen;
        Assert.Contains("CardInfoPanel(Clone)/Rarity: \"Rare\"", s);
        Assert.Contains("CardInfoPanel(Clone)/Timer: \"Usable after 30 seconds\"", s);
        Assert.Contains("CardInfoPanel(Clone)/Owned: \"2\"", s);
    }

    [Fact]
    public void LargerPackTakesARoundOfTapsPerExtraCard()
    {
        // Fifteen bought packs plus the daily one make sixteen, the loop's starting count.
        using var g = Player("\"card_packs\":15", "click DailyPackButton", "wait 0.5");
        for (int packs = 16; ; packs--)
        {
            Taps(g, 5);
            g.Do("wait 4");
            // A pack that five taps do not open holds more than five cards, and the loop leaves it
            // unopened.
            if (!g.Screen.Contains(Review)) break;
            Assert.Equal(5, Cards(g.Screen));
            g.Do("click CloseReviewButton");
            Assert.True(packs > 1, "no pack of more than five cards");
        }
        Assert.Contains("PackButton: [button]", g.Screen); // silver: tap on
        int rounds = 1;
        // rounds already counts the five taps above. Trace: one more round runs, the review shows,
        // rounds is now 2, and the pack holds 2 + 4 = 6 cards.
        for (; !g.Screen.Contains(Review) && rounds < 4; rounds++) { Taps(g, 5); g.Do("wait 4"); }
        Assert.Equal(rounds + 4, Cards(g.Screen)); // 6 cards after two rounds, 7 (gold) after three
    }

    [Fact]
    public void BuyingPacksFailsUnpaidAndAnUnverifiedPurchaseShowsTheBackendsError()
    {
        using var g = Player("", "click DailyPackButton", "click ClosePacksButton", "click BuyPacksButton", "click Buy5PacksButton", "wait 0.5");
        Assert.Contains("BuyCardPacksPanel(Clone)/Buy1PacksButton: [button]", g.Screen);
        // The one pack is the unopened daily pack; the unpaid purchase of five added none.
        Assert.Equal(1, Count(g.Screen, "Packs"));
        // The flag is static, so finally resets it even when the click fails, keeping later tests
        // unpaid.
        CodelessIAPStoreListener.TestPaid = true; // paid, but the backend cannot verify it
        try { g.Do("click Buy1PacksButton", "wait 0.5"); }
        finally { CodelessIAPStoreListener.TestPaid = false; }
        string s = g.Screen;
        Assert.Contains("Dialog(Clone)/Title: \"Error\"", s);
        Assert.Contains("Dialog(Clone)/Message: \"Your purchase could not be applied.", s);
        Assert.Contains("BuyCardPacksPanel", s);
        Assert.Equal(1, Count(s, "Packs"));
        Assert.False(GameplayStorage.HasPurchasedACardPack);
        g.Do("click OkButton", "wait 0.5");
        Assert.DoesNotContain("Dialog(Clone)", g.Screen);
    }

    [Fact]
    public void ShareTrophiesReachTheAccountAndComeBackOnANewInstall()
    {
        using var g = Player("", "click DailyPackButton", "click ClosePacksButton", "click SettingsButton", "click FacebookButton", "click FacebookButton");
        Assert.Equal(10, GameplayStorage.Trophies);
        // Deleting the local prefs file leaves gamesparks.json in place. The restarted game is
        // then a new install on the same account, shows the tutorial again, and must read the
        // trophies back from the account.
        File.Delete(Path.Combine(g.DataDir, "PlayerPrefs.txt"));
        g.Restart();
        g.Do("wait 2", "click SkipTutorial", "wait 2");
        Assert.Equal(10, Count(g.Screen, "Trophies"));
    }
}
