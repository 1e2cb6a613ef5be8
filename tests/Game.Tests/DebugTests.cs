using Xunit;

public class DebugTests
{
    /// <summary>
    /// Each character is a separate key press, with no frames in between.
    /// </summary>
    public static void Type(Play play, string word)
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

        // The code with its last letter changed: nothing opens, so no Timer text.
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
        // This build type shows the log on screen without typing the code.
        var play = new Play(GameManager.GameBuildType.DevDebugOnScreen);
        play.Do("frames 120", "key N");

        Assert.Contains("DebugText: ", play.Texts());
        Assert.Contains("GetMenuButtons (Log)", play.Texts());
    }

    [Fact]
    public void InALevelRRedirtiesTheItemsAndEnterBeatsIt()
    {
        var play = CleaningTests.NewGameToTheDoor(new Play());
        ItemToClean door = RG.gm.levelManager.itemsToClean[0];
        float full = door.shaderBuffer.GetFullAlpha();
        // Washes part of the door so the redirtying can be seen: alpha drops below full.
        play.Do("mouse 192 128", "down Mouse0", "frames 60", "up Mouse0", "frames 1");
        Assert.True(door.shaderBuffer.GetFullAlpha() < full);

        // the code's I hides the HUD; a second I brings it back
        Type(play, "fzvbnkoi");
        play.Do("key I", "key R", "frames 30");
        Assert.Equal(full, door.shaderBuffer.GetFullAlpha());
        Assert.False(RG.gm.levelManager.isBeaten);

        // Enter beats the level with the door still dirty.
        play.Do("key Return", "frames 60");
        Assert.True(RG.gm.levelManager.isBeaten);
        Assert.False(door.isCleaned);
        Assert.Contains("GoHomeText: Go through the door", play.Texts());
    }
}
