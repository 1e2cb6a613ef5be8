using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The levels whose own script gates them, each started from the map with every tool owned. In these
// levels the camera stays at the origin: screen = world + (192, 108).
public class LevelPropTests
{
    static LevelManager Lm => RG.gm.levelManager;
    /// <summary>
    /// Full alpha of the item's dirt buffer: it drops as the item is washed.
    /// </summary>
    static float Dirt(int item) => Lm.itemsToClean[item].shaderBuffer.GetFullAlpha();

    // a save with every tool and the level's branch open up to it; the level picked on the map and started
    internal static Play StartLevel(LevelType levelType)
    {
        var play = HomeRoomTests.Home(s =>
        {
            // The level must be in some branch: FindIndex gives -1 otherwise, and orders[-1]
            // throws.
            List<List<LevelType>> orders = RG.gm.levelTypes.GetAllLevelTypes();
            int branch = orders.FindIndex(o => o.Contains(levelType));
            s.cleanedItemNamesInHub.Add("MissionMap");
            // Outside the base branch, base progress 15 opens all six branches.
            s.openedLevelIndexes[0] = branch == 0 ? orders[0].IndexOf(levelType) : 15;
            s.openedLevelIndexes[branch] = orders[branch].IndexOf(levelType);
            // Seven entries, all true; the list is replaced, not updated.
            s.openedTools = Enumerable.Repeat(true, 7).ToList();
        });
        play.Do("key Tab", "frames 10");
        MissionMapTests.StartLevel(play, levelType);
        return play;
    }

    /// <summary>
    /// For example At(57, 45) gives "mouse 249 153".
    /// </summary>
    static string At(float x, float y) => "mouse " + (x + 192f) + " " + (y + 108f);
    static string At(Vector3 p) => At(p.x, p.y);

    // walks the player to a point with W A S D
    static void WalkTo(Play play, float x, float y)
    {
        string held = "";
        for (int i = 0; i < 400; i++)
        {
            Vector3 p = Lm.characterController.transform.position;
            string keys = (x - p.x > 2f ? "D" : x - p.x < -2f ? "A" : "") + (y - p.y > 2f ? "W" : y - p.y < -2f ? "S" : "");
            // Only changes are sent: "up" for keys no longer needed, "down" for new ones.
            play.Do(held.Where(k => !keys.Contains(k)).Select(k => "up " + k).Concat(keys.Where(k => !held.Contains(k)).Select(k => "down " + k)).ToArray());
            held = keys;
            // Here every key has just been released, so it stops without waiting another frame.
            if (keys == "")
            {
                break;
            }

            play.Do("frames 1");
        }

        play.Do("frames 10");
    }

    // holds Action with the aim on a point for a number of frames
    static void Spray(Play play, float x, float y, int frames) => play.Do(At(x, y), "down Mouse0", "frames " + frames, "up Mouse0", "frames 1");

    // what washing leaves of the item (its lower fraction of dirt gone), marked the way the game marks it under the aim
    static void Washed(int item, float fraction = 1f)
    {
        ItemToClean itemToClean = Lm.itemsToClean[item];
        Color[] dirt = itemToClean.shaderBuffer.renderTextureA.pixels;
        // The (int) cast truncates: 0.6 of 1000 pixels clears 600; cleared pixels hold default
        // Color, all zero.
        Array.Clear(dirt, 0, (int)(dirt.Length * fraction));
        // Recounts the dirt so the game sees the change.
        itemToClean.UpdateAndGetDirtyPercentage();
    }

    [Fact]
    public void TheStickWashedAndMixedInTheSinkBringsTheSecondItemAndTheBonus()
    {
        var play = StartLevel(LevelType.KitchenSink);
        // Single throws unless exactly one sink controller is active.
        var sink = Object.FindObjectsOfType<LevelSinkController>(false).Single();
        BonusMiniController bonus = Lm.GetLevelMiniBonuses()[0];
        Assert.False(Lm.itemsToClean[1].gameObject.activeSelf);

        // the stick (12 x 40 at (57, 45)) washed up and down
        play.Do("down Mouse0");
        // The aim cycles y 28 to 61 in steps of 3, 4 frames each, up to 60 steps, until the sink
        // leaves Init.
        for (int i = 0; i < 60 && sink.sinkLevelState == LevelSinkController.SinkLevelState.Init; i++)
        {
            play.Do(At(57f, 28f + i % 12 * 3f), "frames 4");
        }

        // The aim moves off the stick before waiting.
        play.Do("up Mouse0", At(0f, -60f), "frames 40");
        Assert.False(sink.stickItemToClean.gameObject.activeSelf);
        Assert.False(Lm.itemsToClean[1].gameObject.activeSelf);

        // pointed at and clicked, the stick calls the player to it, who mixes the water
        play.Do(At(57f, 40f), "frames 2", "click", "frames 200");
        Assert.True(Vector2.Distance(Lm.characterController.transform.position, sink.pointNearStick) < 5f);
        Assert.True(Lm.itemsToClean[1].gameObject.activeSelf);
        Assert.True(bonus.gameObject.activeSelf);
        Assert.False(Lm.characterController.isMovementBlocked);
        Assert.Contains("MissionText: Cleaned: 0/2", play.Texts());
    }

    [Fact]
    public void TheVentsCoverFallsOnlyAfterBothBoltsAndTheItemsBehindItWashThen()
    {
        var play = StartLevel(LevelType.Ventilation);
        var vent = Object.FindObjectsOfType<LevelVent>(false).Single();
        float full = Dirt(2);
        WalkTo(play, -60f, 0f);
        Spray(play, -70f, 50f, 60);
        // Spraying item 2 before the cover falls leaves its dirt.
        Assert.Equal(full, Dirt(2));

        // the pickaxe frees the bolts only once the wall before them (item 0) is clean
        play.Do("key Alpha4");
        WalkTo(play, -101f, -12f);
        // The first click leaves the left bolt while item 0 is dirty; after Washed(0) a second
        // click frees it.
        play.Do(At(-101f, 6f), "frames 2", "click", "frames 10");
        Assert.True(vent.boltLeft.activeSelf);
        Washed(0);
        play.Do("frames 20", "click", "frames 20");
        Assert.False(vent.boltLeft.activeSelf);
        // With one bolt gone the cover hangs at (-43, 50).
        Assert.Equal(new Vector3(-43f, 50f), vent.ventCover.transform.position);

        WalkTo(play, -25f, 28f);
        play.Do(At(-25f, 44f), "frames 2", "click", "frames 30");
        Assert.False(vent.boltRight.activeSelf);
        // With both bolts gone it falls below y 0.
        Assert.True(vent.ventCover.transform.position.y < 0f);

        play.Do("key Alpha1");
        WalkTo(play, -60f, 0f);
        // Key 1, then the same spray as before now washes item 2.
        Spray(play, -70f, 50f, 60);
        Assert.True(Dirt(2) < full);
        Assert.DoesNotContain("Exception", play.Log);
    }

    [Fact]
    public void TheFrozenItemsWashOnlyOnceTheFlamesHaveMeltedTheirIce()
    {
        var play = StartLevel(LevelType.FridgeFreezerJuice);
        var juice = Object.FindObjectsOfType<LevelFreezerJuice>(false).Single();
        float full = Dirt(1);

        // the frozen cherry (-50, 0) under the flamethrowers: the ice melts in about four seconds
        play.Do("key Alpha5", At(-50f, 0f), "down Mouse0", "frames 120");
        // 120 frames under the flames are not enough: no dirt is gone and the ice stays.
        Assert.Equal(full, Dirt(1));
        Assert.True(juice.iceSrs[0].gameObject.activeSelf);
        // Up to 200 more frames for the ice to go.
        for (int i = 0; i < 200 && juice.iceSrs[0].gameObject.activeSelf; i++)
        {
            play.Do("frames 1");
        }

        Assert.False(juice.iceSrs[0].gameObject.activeSelf);
        play.Do("frames 30", "up Mouse0", "frames 1");
        Assert.True(Dirt(1) < full);
        Assert.True(juice.iceSrs[1].gameObject.activeSelf);
        // The second ice and the locked item 2 show that only the cherry was freed.
        Assert.True(Lm.itemsToClean[2].shaderBuffer.isLocked);
    }

    [Fact]
    public void TheBeefsStalksDropMeatballsAndTheLevelIsBeatenOnlyOnceTheyAreWashed()
    {
        var play = StartLevel(LevelType.GroundBeef);
        List<WobblyStalk> stalks = Object.FindObjectsOfType<LevelGroundBeef>(false).Single().stalks;
        // Items from index 2 on are hidden until the meatballs drop.
        Assert.All(Lm.itemsToClean.Skip(2), i => Assert.False(i.gameObject.activeSelf));
        Assert.All(stalks[0].transform.Cast<Transform>(), n => Assert.False(n.GetComponent<SpriteRenderer>().enabled));

        // the beef (item 1) washed below half: the stalks rise from it
        Washed(0);
        // 60% of item 1's dirt cleared is enough to raise the stalks.
        Washed(1, 0.6f);
        play.Do("frames 180");
        // Node 6 more than 30 from its stalk's root shows that the stalk rose.
        Assert.True(Vector3.Distance(stalks[0].transform.GetChild(6).position, stalks[0].transform.position) > 30f);
        Washed(1);

        // the flamethrowers burn the stalks from the top down; their five lowest nodes fall as meatballs
        WalkTo(play, 0f, 30f);
        play.Do("key Alpha5", "down Mouse0");
        // Aims each frame at the last node of the first stalk that still has nodes, up to 1200
        // frames.
        for (int i = 0; i < 1200 && stalks.Any(s => s.transform.childCount > 0); i++)
        {
            Transform stalk = stalks.First(s => s.transform.childCount > 0).transform;
            play.Do(At(stalk.GetChild(stalk.childCount - 1).position), "frames 1");
        }

        play.Do("up Mouse0", "frames 30");
        Assert.All(Lm.itemsToClean.Skip(2), i => Assert.True(i.gameObject.activeSelf));
        string texts = play.Texts();
        // Only items 0 and 1 are clean; the ten new ones keep the level unbeaten.
        Assert.Contains("MissionText: Cleaned: 2/12", texts);
        Assert.DoesNotContain("GoHomeText", texts);

        for (int i = 2; i < 12; i++)
        {
            Washed(i);
        }

        play.Do("frames 30");
        Assert.Contains("GoHomeText: Press Space to go home", play.Texts());
    }

    [Fact]
    public void TheCatBowlWashesOnlyFromTheCornerItsTipPointsTo()
    {
        var play = StartLevel(LevelType.CatBowl);
        float full = Dirt(0);
        // From the player's starting place, 200 frames of washing leave the bowl's dirt as it was.
        play.Do(At(22f, 27f), "down Mouse0", "frames 200");
        Assert.Equal(full, Dirt(0));
        Assert.Contains("TipsText: Take a look over there!", play.Texts());

        // From (80, 10) the same aim washes, and the tip goes.
        WalkTo(play, 80f, 10f);
        play.Do(At(22f, 27f), "frames 30", "up Mouse0", "frames 1");
        Assert.True(Dirt(0) < full);
        Assert.DoesNotContain("TipsText", play.Texts());
    }

    [Fact]
    public void TheSewersPuddlesLockWhileThePlayerIsBehindItsWall()
    {
        var play = StartLevel(LevelType.Sewers);
        float full = Dirt(0);
        Spray(play, -70f, -45f, 30);
        float washed = Dirt(0);
        Assert.True(washed < full);

        // above the wall's line y = x / 2 the player is behind it
        WalkTo(play, 0f, 20f);
        // At (0, 20), y 20 is above x / 2 = 0, so the player is behind the wall and the wall
        // object is hidden.
        Assert.False(Object.FindObjectsOfType<LevelSewer>(false).Single().wallObject.activeSelf);
        Spray(play, -50f, -30f, 30);
        // >= because the puddle must not wash from behind the wall.
        Assert.True(Dirt(0) >= washed);
        Assert.True(Lm.itemsToClean[3].shaderBuffer.isLocked);

        // At (0, -40) the player is below the line again, so washing works.
        WalkTo(play, 0f, -40f);
        washed = Dirt(0);
        Spray(play, -70f, -45f, 30);
        Assert.True(Dirt(0) < washed);
    }
}
