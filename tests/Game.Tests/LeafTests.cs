using System.Linq;
using UnityEngine;
using Xunit;

// The leaf-blower levels: crumbs blown off the floor's edges before the level is beaten; on the Floor, the crumbs blown
// into the garbage bag, the full bag carried to the dumpster and thrown.
public class LeafTests
{
    /// <summary>
    /// Read on every use, since a new level replaces the level manager's parts.
    /// </summary>
    static LeafManager Leaves => RG.gm.levelManager.leafManager;
    static Vector3 Character => RG.gm.levelManager.characterController.transform.position;

    // a save with the map clean, the leaf-blower branch open and the leaf blower owned: the level picked on the mission
    // map and its Go pressed; then the leaf blower taken with key 2
    static Play StartLeafLevel(LevelType levelType)
    {
        // Base progress 3 opens branch 1, index 4 in it covers Table2, and tool 1 is the leaf
        // blower.
        var play = HomeRoomTests.Home(s =>
        {
            s.cleanedItemNamesInHub.Add("MissionMap");
            s.openedLevelIndexes[0] = 3;
            s.openedLevelIndexes[1] = 4;
            s.openedTools[1] = true;
        });
        // Tab opens the mission map.
        play.Do("key Tab", "frames 10");
        MissionMapTests.StartLevel(play, levelType);
        play.Do("key Alpha2", "frames 2");
        Assert.Equal(ToolTypes.ToolType.LeafBlowingTool, ToolTypes.tool);
        return play;
    }

    // the mouse on a point of the world (the screen shows the camera's position at its centre)
    static void Point(Play play, float x, float y)
    {
        Vector3 cam = RG.gm.cameraController.transform.position;
        // The world point is taken relative to the camera, then centred: with the camera at (10,
        // -5), world (0, 0) gives "mouse 182 113".
        play.Do($"mouse {Mathf.Round(x - cam.x + 192)} {Mathf.Round(y - cam.y + 108)}");
    }

    static void WalkTo(Play play, float x, float y)
    {
        // Stops within 3 pixels on both axes or after 600 frames; nothing asserts that the point
        // was reached.
        for (int i = 0; i < 600 && (Mathf.Abs(Character.x - x) > 3 || Mathf.Abs(Character.y - y) > 3); i++)
        {
            // Every key is sent each frame, down or up, so no key stays held from an earlier
            // frame.
            play.Do(Key("A", Character.x > x + 3), Key("D", Character.x < x - 3), Key("W", Character.y < y - 3), Key("S", Character.y > y + 3), "frames 1");
        }

        play.Do("up A", "up D", "up W", "up S", "frames 10");
    }

    static string Key(string key, bool down) => (down ? "down " : "up ") + key;

    [Fact]
    public void BlowingTheCrumbsOffTheTableBeatsTheLevelOnlyWhenTheLastIsGone()
    {
        var play = StartLeafLevel(LevelType.Table2);
        Assert.Contains("MissionText: Crumbs: 24", play.Texts());

        // the innermost crumb first: from its inner side, blow it out toward the nearer side of the table
        for (int pass = 0; pass < 30 && Leaves.leafControllers.Count > 0; pass++)
        {
            // The table is centred on x 0, so the smallest |x| is the innermost crumb.
            LeafController target = Leaves.leafControllers.OrderBy(l => Mathf.Abs(l.pos.x)).First();
            Vector3 crumb = target.pos;
            // A crumb at x 0 is blown to the right.
            float side = crumb.x < 0 ? -1f : 1f;
            // Stands 40 pixels inward of the crumb and 12 below it, so the blow points outward
            // across it.
            WalkTo(play, crumb.x - side * 40f, crumb.y - 12f);
            play.Do("down Mouse0", Key(side < 0 ? "A" : "D", true));
            for (int i = 0; i < 300 && Leaves.leafControllers.Contains(target); i++)
            {
                // The aim is 60 pixels ahead of the player and 12 above, so it moves along with
                // the walk.
                Point(play, Character.x + side * 60f, Character.y + 12f);
                play.Do("frames 1");
                // The level must never count as beaten while a crumb is left.
                Assert.False(Leaves.leafControllers.Count > 0 && RG.gm.levelManager.isBeaten);
            }

            play.Do("up Mouse0", "up A", "up D", "frames 30");
        }

        Assert.True(RG.gm.levelManager.isBeaten);
        play.Do("frames 60");
        Assert.Contains("GoHomeText: Press Space to go home", play.Texts());
        Assert.DoesNotContain("Exception", play.Log);
    }

    // the Table's four edges: the back ones (up) at the left and right of its top corner (0, 75), the front ones (down)
    // at the left and right of its bottom corner (0, -95); a point 5 pixels past each at x = -90 or 90, and inside
    static readonly Vector3[] PastTheEdges = { new Vector3(-90f, 35f), new Vector3(90f, 35f), new Vector3(-90f, -55f), new Vector3(90f, -55f) };
    /// <summary>
    /// Each point lies 10 pixels inward of its point past the edge.
    /// </summary>
    static readonly Vector3[] InsideTheEdges = { new Vector3(-90f, 25f), new Vector3(90f, 25f), new Vector3(-90f, -45f), new Vector3(90f, -45f) };

    [Fact]
    public void ACrumbPastAnEdgeFallsAndIsCountedAndOneLeftKeepsTheLevelUnbeaten()
    {
        var play = StartLeafLevel(LevelType.Table2);
        // A copy, since crumbs that fall leave leafControllers.
        var crumbs = Leaves.leafControllers.ToList();
        for (int i = 0; i < 4; i++)
        {
            crumbs[i].transform.position = PastTheEdges[i];
            crumbs[4 + i].transform.position = InsideTheEdges[i];
        }

        play.Do("frames 2");
        // The four crumbs past an edge are counted within 2 frames: 24 - 4 = 20.
        Assert.Contains("MissionText: Crumbs: 20", play.Texts());
        Assert.All(crumbs.Skip(4), c => Assert.Contains(c, Leaves.leafControllers));
        // it falls behind the table past a back edge, before it past a front edge, and is gone when it has fallen
        Assert.Equal(new[] { -45, -45, 150, 150 }, crumbs.Take(4).Select(c => c.sr.sortingOrder));
        play.Do("frames 100");
        Assert.All(crumbs.Take(4), c => Assert.False(c.gameObject.activeSelf));

        // Indices 4 to 22 cycle through the four edges: 19 more crumbs, so 20 - 19 = 1 is left.
        for (int i = 4; i < crumbs.Count - 1; i++)
        {
            crumbs[i].transform.position = PastTheEdges[i % 4];
        }

        play.Do("frames 30");
        Assert.Contains("MissionText: Crumbs: 1", play.Texts());
        Assert.False(RG.gm.levelManager.isBeaten);

        crumbs[^1].transform.position = PastTheEdges[0];
        play.Do("frames 30");
        Assert.True(RG.gm.levelManager.isBeaten);
    }

    [Fact]
    public void OnTheFloorAFullBagCarriedToTheDumpsterAndThrownCounts()
    {
        var play = StartLeafLevel(LevelType.Floor);
        Assert.Contains("MissionText: Crumbs: 200", play.Texts());

        // the bag stands against the back wall at (-187, 250): blow at it from below, then along the wall from each side
        (float x, float y, string key)[] sides = { (-187f, 125f, "W"), (-120f, 238f, "A"), (-254f, 238f, "D") };
        // At most nine passes, three from each side, stopping once the bag holds 100.
        for (int pass = 0; pass < 9 && Leaves.countOfRiceInGarbageBag < 100; pass++)
        {
            var side = sides[pass % 3];
            WalkTo(play, side.x, side.y);
            Point(play, -187f, 250f);
            play.Do("frames 1", "down Mouse0", Key(side.key, true));
            for (int i = 0; i < 240 && Leaves.countOfRiceInGarbageBag < 100; i++)
            {
                // up to the bag, no nearer than the blower's reach
                play.Do(Key(side.key, (new Vector2(Character.x, Character.y + 12f) - new Vector2(-187f, 250f)).magnitude > 55f), "frames 1");
            }

            play.Do(Key(side.key, false), "up Mouse0", "frames 10");
        }

        // The bag is full at 100 of the 200 crumbs; Bags stays 0/1 until it is thrown.
        Assert.Contains("MissionText: Crumbs: 100 / Bags: 0/1", play.Texts());
        // LevelFloor: 7.5 s after the bag is full, a tip points at it
        play.Do("frames 450");
        Assert.Contains("TipsText: Take a look over there!", play.Texts());

        // Action on the full bag from near it takes it; Action on the dumpster behind the window throws it
        WalkTo(play, -187f, 215f);
        Point(play, -187f, 250f);
        play.Do("frames 2", "click", "frames 2");
        Assert.True(RG.gm.levelManager.characterController.hasGarbage);
        WalkTo(play, -370f, 195f);
        Point(play, -385f, 205f);
        play.Do("frames 2", "click", "frames 2");
        Assert.False(RG.gm.levelManager.characterController.hasGarbage);
        Assert.True(Leaves.flyingGarbageBag.gameObject.activeSelf);
        // The count turns green once the bag is thrown.
        Assert.Contains("MissionText: Crumbs: 100 / <color=#6bd364>Bags: 1/1</color>", play.Texts());
        // the other hundred crumbs are still on the floor
        play.Do("frames 60");
        // The other hundred crumbs keep the level unbeaten.
        Assert.False(RG.gm.levelManager.isBeaten);
        Assert.DoesNotContain("Exception", play.Log);
    }
}
