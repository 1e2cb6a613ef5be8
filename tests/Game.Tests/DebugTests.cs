using Xunit;

public class DebugTests
{
    static void Type(Play play, string word)
    {
        foreach (char c in word)
        {
            play.Do("key " + c);
        }
    }

    [Fact]
    public void DebugModeOpensOnlyWhenTheCodeIsTypedInFull()
    {
        var play = new Play();
        play.Do("frames 120");

        Type(play, "fzvbnkon");
        Assert.DoesNotContain("Timer:", play.Texts());

        // the code's last letter completes it (and, as coded, also toggles the HUD); N then shows the debug panel
        // and V hides the version
        Type(play, "fzvbnkoi");
        play.Do("key N", "key V");
        string texts = play.Texts();
        Assert.Contains("Timer:", texts);
        Assert.DoesNotContain("dev 1.0.0", texts);
    }

    [Fact]
    public void DebugBuildShowsTheLogOnScreen()
    {
        var play = new Play(GameManager.GameBuildType.DevDebugOnScreen);
        play.Do("frames 120", "key N");

        Assert.Contains("DebugText: ", play.Texts());
        Assert.Contains("GetMenuButtons (Log)", play.Texts());
    }
}
