/*
 * Drives a Game through text commands and checks the main menu by matching substrings of its
 * screen text, values kept in PlayerPrefs and the storage classes, and output captured from
 * standard error. Menu gives most tests the same start: a first launch with the tutorial skipped.
 * Seen wraps screen reads so that a missing string fails whichever test hits it. Tests also change
 * process-wide state: a static purchase flag, a config file beside the test binary and a static
 * field set through reflection. The flag and the file are put back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.Purchasing;
using UTNotifications;
using Xunit;

// Issue 13 job 2 (and issues 9, 7, 16, 17): the main menu: name, skins, settings, panels, texts, notifications.
public class MenuTests
{
    // The screen, with no "[key]" placeholder from a missing string.
    static string Seen(Game g)
    {
        string s = g.Screen;
        // Matching ': "[' instead of a bare '[' lets element states such as 'NameInput: [input
        // "Player"]' through, since they follow ': ' without a quote.
        Assert.DoesNotContain(": \"[", s);
        return s;
    }

    // What the game logs (to standard error) while this runs.
    static string Log(Action run)
    {
        var log = new StringWriter();
        TextWriter err = Console.Error;
        // Console.Error is process-wide, so the old writer is put back in finally; otherwise an
        // assertion failing inside run would leave later output going into this StringWriter.
        Console.SetError(log);
        try { run(); }
        finally { Console.SetError(err); }
        return log.ToString();
    }

    static Game Menu()
    {
        var g = new Game();
        // Two seconds bring up the first-start tutorial, SkipTutorial leaves it, and one more
        // second lets the menu appear.
        g.Do("wait 2", "click SkipTutorial", "wait 1");
        Seen(g);
        return g;
    }

    [Fact]
    public void NameGoesToPrefsAndBackendAndAnEmptyOneIsPlayer()
    {
        using var g = Menu();
        g.Do("type NameInput Alice");
        Assert.Equal("Alice", PlayerPrefs.GetString("PlayerName"));
        Assert.Contains("\"DisplayName\":\"Alice\"", File.ReadAllText(Path.Combine(g.DataDir, "gamesparks.json")));
        // Typing an empty name makes the menu fall back to the default 'Player', both in the input
        // and in GameplayStorage.
        g.Do("type NameInput ");
        Assert.Contains("NameInput: [input \"Player\"]", Seen(g));
        Assert.Equal("Player", GameplayStorage.PlayerName);
    }

    [Fact]
    public void SkinsBrowseAndALockedOneCannotBeBoughtUnpaid()
    {
        using var g = Menu();
        Assert.Contains("PrevSkinButton: [button, disabled]", Seen(g));
        // TestPaid is still false here, so the buy click must leave Zombie locked, keep its buy
        // button and show no BattleButton.
        g.Do("click NextSkinButton", "wait 0.5", "click BuyZombieButton", "wait 0.5");
        string s = Seen(g);
        Assert.Contains("Zombie/BuyZombieButton: [button]", s);
        Assert.Contains("Zombie/Locked", s);
        Assert.DoesNotContain("BattleButton", s);
        Assert.False(ContentStorage.IsSkinUnlocked(Skin.Zombie));
        // Four more steps past Zombie reach the last skin, where NextSkinButton is disabled; the
        // Pirate purchase below is made on that screen.
        for (int i = 0; i < 4; i++) g.Do("click NextSkinButton", "wait 0.5");
        Assert.Contains("NextSkinButton: [button, disabled]", Seen(g));
        // TestPaid is static, so it is reset in finally to keep later tests on the unpaid path
        // even if the click throws.
        CodelessIAPStoreListener.TestPaid = true;
        try { g.Do("click BuyPirateButton", "wait 0.5"); }
        finally { CodelessIAPStoreListener.TestPaid = false; }
        Assert.True(ContentStorage.IsSkinUnlocked(Skin.Pirate));
        Assert.Contains("Pirate/Unlocked", s = Seen(g));
        Assert.DoesNotContain("BuyPirateButton", s);
    }

    [Fact]
    public void SettingsSoundGraphicsSharesOnceEachTutorialAndClose()
    {
        using var g = Menu();
        g.Do("click SettingsButton");
        Assert.Contains("SoundButton/SoundIcon: \"Sound on\"", Seen(g));
        g.Do("click SoundButton", "click GraphicsToggle");
        Assert.DoesNotContain("SoundIcon", Seen(g));
        Assert.Equal(0, GameplayStorage.Sound);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.False(GameplayStorage.UseHighQualityGraphics);
        g.Do("click FacebookButton", "click FacebookButton", "click TwitterButton", "click TwitterButton");
        Assert.DoesNotContain("Button/Reward", Seen(g));
        g.Do("click CloseSettingsButton");
        string s = Seen(g);
        Assert.DoesNotContain("SettingsPanel", s);
        Assert.Contains("Level: \"1\"", s);
        Assert.Contains("Trophies: \"20\"", s);
        g.Do("click SettingsButton", "click TutorialButton", "wait 1");
        Assert.Contains("TutorialText: \"Tap your tower", Seen(g));
    }

    [Fact]
    public void ProgressMapsLeaderboardAndAchievements()
    {
        using var g = Menu();
        g.Do("click ProgressButton", "wait 1");
        string s = Seen(g);
        Assert.Contains("Level1/TrophiesRequired: \"10\"", s);
        Assert.DoesNotContain("MainButtons", s);
        g.Do("click ProgressBackButton", "click MapsButton", "wait 1");
        Assert.Contains("Map5/Name: \"BattleFive\"", s = Seen(g));
        Assert.DoesNotContain("ProgressPanel", s);
        g.Do("click MapsBackButton");
        Assert.DoesNotContain("MapsPanel", s = Seen(g));
        Assert.Contains("MainButtons/BattleButton", s);

        // Only output written while these commands run is captured, and the share inside them
        // comes before both panel clicks.
        string log = Log(() => g.Do("wait 10", "click SettingsButton", "click FacebookButton", "wait 1", "click CloseSettingsButton", "click LeaderboardButton", "click AchievementsButton"));
        Assert.Matches("Leaderboards:\\s+YOUR_LEADERBOARD_ID \\d+", log);
        Assert.Matches("Achievements:\\s+\\S+ 100%", log); // level 1 reached
    }

    [Fact]
    public void AnOutdatedVersionsUpdateButtonOpensTheStoreListing()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "gamesparks.txt"), config = File.ReadAllText(file);
        // Raising game_version from 14 to 15 in the gamesparks.txt next to the test binary is what
        // brings up the update dialog; the original text goes back in finally.
        File.WriteAllText(file, config.Replace("game_version 14", "game_version 15"));
        // The menu checks the version once a process, as a new start would.
        typeof(Telsafen.Kepler.Photon.Launcher).GetField("hasCheckedGameVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        string log;
        try
        {
            log = Log(() =>
            {
                // The game is created and disposed inside the lambda, so both the dialog and the
                // OK click happen while standard error is captured.
                using var g = Menu();
                Assert.Contains("Dialog(Clone)/Title: \"Update available\"", g.Screen);
                g.Do("click OkButton");
            });
        }
        finally { File.WriteAllText(file, config); }
        Assert.Contains("OpenURL: market://details?id=", log);
    }

    [Fact]
    public void AStartSchedulesTheTutorialsOrTheLevelsReminder()
    {
        using var g = new Game();
        g.Do("wait 2");
        ScheduledNotification n = Manager.Instance.Scheduled.Single(); // first start: the tutorial's
        // 82800 seconds is 23 hours: 82800 / 3600 = 23.
        Assert.Equal(82800, n.TriggerInSeconds);
        Assert.Equal("Learn to conquer towers in a short tutorial!", n.Text);
        g.Do("click SkipTutorial", "wait 1");
        g.Restart();
        g.Do("wait 3");
        Assert.Empty(Manager.Instance.Scheduled); // level 0 after the tutorial: none
        // A share moves the player past level 0, so the next start schedules the level reminder
        // with the same 23-hour delay.
        g.Do("click SettingsButton", "click FacebookButton");
        g.Restart();
        g.Do("wait 3");
        n = Manager.Instance.Scheduled.Single();
        Assert.Equal(82800, n.TriggerInSeconds);
        Assert.Equal("Your towers are waiting. Win a battle to reach the next level!", n.Text);
    }
}
