using Xunit;

public class GamepadTests
{
    [Fact]
    public void GamepadDrivesTheMainMenu()
    {
        var play = new Play();
        // The mouse starts at screen centre, the world origin, before the gamepad connects.
        play.Do("frames 120", "mouse 192 108", "frames 2", "gamepad connect");

        // a button press switches to the gamepad; the right stick then moves the cursor down onto Exit and South clicks it
        play.Do("button buttonNorth", "stick right 0 -1", "frames 20", "stick right 0 0", "frames 2");
        Assert.True(RG.input.IsGamepadMode());
        // 20 frames of full down stick move the cursor from 0 to -50, checked to one decimal
        // place.
        Assert.Equal(-50f, RG.gm.cursor.transform.position.y, 1);
        play.Do("button buttonSouth", "frames 30");
        Assert.Contains("Quit the game?", play.Texts());

        // East answers No; the d-pad goes up to Credits and South opens them
        play.Do("button buttonEast", "frames 30", "button dpad/up", "frames 5", "button buttonSouth", "frames 30");
        Assert.DoesNotContain("Quit the game?", play.Texts());
        Assert.Contains("Thank you for playing", play.Texts());

        // A right click switches back to mouse mode.
        play.Do("rclick", "frames 30");
        Assert.False(RG.input.IsGamepadMode());
    }

    [Fact]
    public void RemovingTheGamepadInALevelOpensTheLevelMenu()
    {
        var play = CleaningTests.NewGameToTheDoor(new Play());
        // The select button switches to the gamepad without opening the menu.
        play.Do("gamepad connect", "button selectButton", "frames 5");
        Assert.DoesNotContain("Label: Resume", play.Texts());

        // Disconnecting the active gamepad pauses the game and returns to mouse mode.
        play.Do("gamepad disconnect", "frames 30");
        Assert.Contains("Active Gamepad Disconnected! Pausing game...", play.Log);
        Assert.True(RG.gm.levelManager.isMenuOpened);
        Assert.Contains("Label: Resume", play.Texts());
        Assert.False(RG.input.IsGamepadMode());
    }
}
