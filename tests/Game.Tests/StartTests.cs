/*
 * Checks the start screen in two build types. A Steam build whose Steam layer fails to start logs
 * that, shows an error and the version, and offers no menu buttons. The default build lists four
 * buttons, opens credits that a right click closes, and asks before quitting.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void ReleaseBuildWithoutSteamFailsTheLicenceCheckAndShowsNoButtons()
    {
        var play = new Play(GameManager.GameBuildType.Steam);
        play.Do("frames 120");

        // The failed check shows only in the log, so the log is read here, not the screen.
        Assert.Contains("SteamManager.Initialized = False", play.Log);
        string texts = play.Texts();
        Assert.Contains("Error: Something went wrong", texts);
        Assert.Contains("Version: 1.0.0", texts);
        Assert.DoesNotContain("New game", texts);
        Assert.DoesNotContain("Exit", texts);
    }

    [Fact]
    public void DeveloperBuildShowsTheMenuCreditsAndExit()
    {
        var play = new Play();
        play.Do("frames 120");

        string texts = play.Texts();
        // The default build puts "dev" before its version.
        Assert.Contains("dev 1.0.0", texts);
        foreach (string button in new[] { "New game", "Settings", "Credits", "Exit" })
        {
            Assert.Contains(button, texts);
        }

        play.Do("mouse 192 78", "frames 2", "click", "frames 30");
        Assert.Contains("Thank you for playing", play.Texts());
        play.Do("rclick", "frames 30");
        Assert.DoesNotContain("Thank you for playing", play.Texts());

        play.Do("mouse 192 58", "frames 2", "click", "frames 30");
        Assert.Contains("Quit the game?", play.Texts());
        // The click at (142, 128) answers the quit question, and the assertion after it shows that
        // it confirms.
        play.Do("mouse 142 128", "frames 2", "click", "frames 5");
        Assert.True(Application.quitRequested);
    }
}
