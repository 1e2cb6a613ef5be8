using System.Collections.Generic;
using UnityEngine;
using Xunit;

// New game: the intro, the front door of the tutorial washed with the pressure washer, the way into the home room.
public class CleaningTests
{
    // the door (64 x 64) stands at (0, 20); screen = world + (192, 108) while the camera stays at the origin
    const string OnTheDoor = "mouse 192 128";

    /// <summary>
    /// The tutorial level has one item to clean, the door; the tests read it live after each step.
    /// </summary>
    static ItemToClean Door => RG.gm.levelManager.itemsToClean[0];
    /// <summary>
    /// The HUD bar's horizontal scale follows the dirt left, so it shrinks as the door is washed.
    /// </summary>
    static float DirtBar => RG.gm.hudManager.dirtyToCleanLineSr.transform.localScale.x;

    // New game, then the intro skipped by a second click within 2.5 s
    internal static Play NewGameToTheDoor(Play play)
    {
        // The first click starts a new game; the second, 160 frames later, lands in the intro and
        // only shows the skip prompt.
        play.Do("frames 120", "mouse 192 118", "frames 2", "click", "frames 160", "click", "frames 5");
        Assert.Contains("SkipTheScene: Click again to skip", play.Texts());
        play.Do("click", "frames 150");
        Assert.Equal(LevelType.IntroDoor, RG.gm.currentLevelType);
        return play;
    }

    // holds Action while the aim sweeps the door row by row, until the door is clean or the sweep is done
    static void SweepTheDoor(Play play, System.Action eachFrame = null)
    {
        play.Do("down Mouse0");
        // Rows 96, 116, 136, 156 and columns 168, 184, 200, 216 fall inside the door's screen
        // square (160 to 224 by 96 to 160). That is 16 aim points of up to 30 frames each, 480
        // frames at most.
        for (int y = 96; y <= 156 && !Door.isCleaned; y += 20)
        {
            for (int x = 168; x <= 216 && !Door.isCleaned; x += 16)
            {
                play.Do("mouse " + x + " " + y);
                for (int i = 0; i < 30 && !Door.isCleaned; i++)
                {
                    play.Do("frames 1");
                    // Runs after every single frame, so a check sees each step of the wash; once
                    // the door is cleaned every loop stops and it no longer runs.
                    eachFrame?.Invoke();
                }
            }
        }

        play.Do("up Mouse0");
    }

    [Fact]
    public void NewGameWashesTheDoorWalksInAndTheNextStartContinuesHome()
    {
        var play = NewGameToTheDoor(new Play());
        Assert.Contains("run cutscene: Intro", play.Log);
        play.Do(OnTheDoor, "frames 2");
        Assert.Contains("ItemName: Door", play.Texts());

        play.Do("down Mouse0");
        // bar[0] is read before any frame passes, bar[1] to bar[5] after each of the five frames.
        var bar = new List<float> { DirtBar };
        for (int i = 0; i < 5; i++)
        {
            play.Do("frames 1");
            bar.Add(DirtBar);
        }

        // the press starts the wash; the buffer washes from the next frame on, the bar shows it a frame later
        Assert.True(bar[3] < bar[2] && bar[4] < bar[3] && bar[5] < bar[4], string.Join(" ", bar));
        SweepTheDoor(play);
        Assert.True(Door.isCleaned);
        // 60 frames for the cleaned door's line to show and the door to hide.
        play.Do("frames 60");
        Assert.Contains("Nice work! Come on in.", play.Texts());
        Assert.False(Door.gameObject.activeSelf);

        // W held 120 frames walks through the doorway; 200 more let the home room load.
        play.Do("down W", "frames 120", "up W", "frames 200");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        Assert.Contains("Welcome to your new home!", play.Texts());
        Assert.DoesNotContain("Exception", play.Log);

        // A second Play on the same folder starts from the save the first one wrote.
        var next = new Play(folder: play.folder);
        next.Do("frames 120");
        Assert.True(RG.data.css.isFirstTutorialFinished);
        Assert.Contains("Label: Continue", next.Texts());
        // The button that read New game on a fresh start now reads Continue, at the same spot.
        next.Do("mouse 192 118", "frames 2", "click", "frames 200");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
    }

    [Fact]
    public void DirtFallsOnlyUnderTheSprayWhileActionIsHeld()
    {
        var play = NewGameToTheDoor(new Play());
        float full = Door.shaderBuffer.GetFullAlpha();

        // Aimed at the door with Action up: 60 frames leave the dirt full.
        play.Do(OnTheDoor, "frames 60");
        Assert.Equal(full, Door.shaderBuffer.GetFullAlpha());

        // Screen x 122 is world x -70, left of the door's -32 to 32 span: the status is washing
        // but no dirt falls.
        play.Do("mouse 122 128", "down Mouse0", "frames 60");
        Assert.Equal(LevelStatusType.RoomWashing, RG.gm.levelManager.currentLevelStatusType);
        Assert.Equal(full, Door.shaderBuffer.GetFullAlpha());

        // One frame after release lets the status drop back to None.
        play.Do(OnTheDoor, "frames 60", "up Mouse0", "frames 1");
        float washed = Door.shaderBuffer.GetFullAlpha();
        Assert.True(washed < full);
        Assert.Equal(LevelStatusType.None, RG.gm.levelManager.currentLevelStatusType);

        // released: what the spray left grows back a little, nothing is washed
        play.Do("frames 60");
        Assert.InRange(Door.shaderBuffer.GetFullAlpha(), washed, full);
    }

    [Fact]
    public void TheDoorIsCleanedOnlyUnderTheThresholdAndTheLevelIsBeatenOnlyThen()
    {
        var play = NewGameToTheDoor(new Play());
        // DoorRust: minPercentToApplyCleaning x 5.5
        float threshold = GameManager.balance.minPercentToApplyCleaning * 5.5f;
        // Starts at 1, full dirt, and keeps the last value read before the door counts as cleaned.
        float last = 1f;
        SweepTheDoor(play, () =>
        {
            if (!Door.isCleaned)
            {
                last = RG.gm.levelManager.currentDirtyValue;
                // Until the door is cleaned, the dirt never reads below the threshold and the
                // level is not beaten.
                Assert.True(last >= threshold, last.ToString());
                Assert.False(RG.gm.levelManager.isBeaten);
            }
        });

        Assert.True(Door.isCleaned);
        // The last value seen sits within 0.05 above the threshold, so the door turns cleaned soon
        // after the dirt crosses it.
        Assert.InRange(last, threshold, threshold + 0.05f);
        // The level is beaten a few frames after the door is cleaned, not on the same frame.
        play.Do("frames 5");
        Assert.True(RG.gm.levelManager.isBeaten);
    }
}
