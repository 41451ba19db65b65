/*
 * Plays the first-start tutorial through Game commands and checks its texts, the completion flag
 * in GameplayStorage and what later starts show. Shows runs the given commands, waits half a
 * second and then expects the tutorial text to begin with the given words. Restart keeps stored
 * progress, so a new start shows the tutorial again until HasPlayedTutorial is set by skipping or
 * completing it.
 */
using Telsafen.Kepler.Client.Storage;
using Xunit;

// Issue 13, jobs 1 and 6: the first start plays the tutorial; its steps, its end and skipping it.
public class TutorialTests
{
    const string Menu = "MainButtons/BattleButton";

    static void Shows(Game g, string text, params string[] commands)
    {
        g.Do(commands);
        g.Do("wait 0.5"); // the text switches within an animation
        // The quote opens but is not closed, so only the start of the text has to match.
        Assert.Contains("TutorialText: \"" + text, g.Screen);
    }

    [Fact]
    public void FirstStartPlaysTutorialUntilItIsSkippedThenMenu()
    {
        using var g = new Game();
        Shows(g, "Tap your tower to select it.", "wait 2");
        g.Restart(); // not played yet: the tutorial again
        Shows(g, "Tap your tower to select it.", "wait 2");
        g.Do("click SkipTutorial", "wait 1");
        Assert.Contains(Menu, g.Screen);
        Assert.True(GameplayStorage.HasPlayedTutorial);
        g.Restart();
        g.Do("wait 2");
        Assert.Contains(Menu, g.Screen);
        Assert.DoesNotContain("Tutorial", g.Screen);
    }

    [Fact]
    public void TutorialStepsToItsEndScreenAndBackToMenu()
    {
        using var g = new Game();
        Shows(g, "Now tap the tower next", "wait 2", "tap Tower_0_2");
        Shows(g, "Your units are on their way", "tap Tower_4_2");
        Shows(g, "Well done! Your new tower has few units", "wait 3");
        Shows(g, "Your tower is full. Press and hold", "wait 5");
        Shows(g, "Upgraded towers make more units", "hold Tower_4_2 1", "wait 1");
        Shows(g, "Tap your other tower", "tap Tower_0_2");
        Shows(g, "You can command several towers", "tap Tower_4_2", "tap Tower_4_2", "wait 3"); // double tap
        Shows(g, "Now tap the new tower", "tap Tower_0_2", "tap Tower_4_2");
        Shows(g, "Press and hold an enemy tower", "tap Tower_4_4", "wait 6");
        Shows(g, "Here you can ask for an alliance", "hold Tower_8_0 1");
        Shows(g, "You are ready!", "click ClosePopUp", "wait 1");
        g.Do("wait 4");
        string s = g.Screen;
        Assert.DoesNotContain("TutorialText", s);
        Assert.DoesNotContain("SkipTutorial", s);
        Assert.Contains("TutorialPanel/CompleteTutorial: [button]", s);
        // On the end screen SurrenderButton stays disabled until CompleteTutorial is clicked.
        Assert.Contains("SurrenderButton: [button, disabled]", s);
        g.Do("click CompleteTutorial", "wait 1");
        Assert.True(GameplayStorage.HasPlayedTutorial);
        Assert.Contains("SurrenderButton: [button]", g.Screen);

        // The bot now plays; take its towers.
        g.Do("tap Tower_0_2", "wait 0.3", "tap Tower_4_2", "wait 0.3", "tap Tower_4_4", "wait 0.3", "tap Tower_8_4", "wait 4",
            "tap Tower_0_2", "wait 0.3", "tap Tower_4_2", "wait 0.3", "tap Tower_4_4", "wait 0.3", "tap Tower_8_4", "wait 0.3", "tap Tower_8_0", "wait 4");
        // The two rounds of taps above chain four towers and then five, with 0.3-second gaps and a
        // 4-second wait each, until the win screen offers Continue.
        Assert.Contains("GameOver/Win/Continue: [button]", g.Screen);
        Assert.Equal(1, GameplayStorage.TimesBeatenTutorial);
        g.Do("click Continue", "wait 1");
        Assert.Contains(Menu, g.Screen);
        // With the tutorial beaten and the flag set, a restart goes straight to the menu.
        g.Restart();
        g.Do("wait 2");
        Assert.Contains(Menu, g.Screen);
    }
}
