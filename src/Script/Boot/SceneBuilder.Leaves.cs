using System.Collections.Generic;
using UnityEngine;

// The leaf-blower levels: the crumbs each one scatters (LevelTypes.leafLevelSettings) on its floor, the crumbs' pool
// and the walls they bounce off; the Floor's garbage bag, the bag thrown to the dumpster and the Floor's tips.
public static partial class SceneBuilder
{
    // a layer of the scene's own: the walls the crumbs bounce off (LeafController.solidMask), nothing else is on it
    const int WallLayer = 8;

    static void BuildLeaves(GameManager gm)
    {
        LeafManager leafManager = gm.levelManager.leafManager;
        Transform level = gm.levelManager.transform;
        leafManager.leafRiceSprites = Blanks(3, 2, 2);
        // the mold highlight (X) shows the crumbs too, fading as it fades
        leafManager.highlightTestValues = new Vector3(1f, 1f, 0f);

        LeafController leaf = Prefab(Go("Leaf")).AddComponent<LeafController>();
        leaf.sr = Sr("Sprite", leaf.transform, Blank(2, 2));
        leaf.srHighlight = Sr("Highlight", leaf.sr.transform, Blank(2, 2));
        leaf.solidMask = 1 << WallLayer;
        // a crumb of 2 pixels; the blower's pulses (up to 15 a frame) drive it at up to about 300 pixels a second, and
        // once out of the jet it glides on about a third of its speed in pixels, then lies still below 1 pixel a second
        leaf.radius = 1f;
        leaf.drag = 3f;
        leaf.speedLimit = 1f;
        leafManager.leafObjectPool = Add<ObjectPool>("LeafPool", leafManager.transform);
        leafManager.leafObjectPool.prefab = leaf.gameObject;
        leafManager.leafObjectPool.parent = Go("Leaves", leafManager.transform);

        LevelTypes levelTypes = gm.levelTypes;
        Color crumbs = new Color(0.85f, 0.65f, 0.4f);
        // each floor: its corners clockwise from the left one (isometric edges, 1 up for 2 across) and its bunches
        levelTypes.leafLevelSettings = new List<LevelWithLeafs>
        {
            LeafFloor(LevelType.Table2, crumbs, new Vector4(-170f, -10f, 0f, 75f), new Vector4(170f, -10f, 0f, -95f),
                Bunch(-70f, 10f, 20f, 10), Bunch(60f, -20f, 15f, 8), Bunch(0f, -55f, 10f, 6)),
            LeafFloor(LevelType.Shelfs, new Color(0.6f, 0.6f, 0.6f), new Vector4(-100f, 25f, -50f, 50f), new Vector4(100f, -25f, 50f, -50f),
                Bunch(-55f, 20f, 15f, 15), Bunch(0f, 0f, 15f, 15), Bunch(55f, -20f, 15f, 15)),
            LeafFloor(LevelType.MicrowaveRoof, crumbs, new Vector4(-120f, 0f, 0f, 60f), new Vector4(120f, 0f, 0f, -60f),
                Bunch(-40f, 10f, 20f, 25), Bunch(40f, -10f, 20f, 25)),
            LeafFloor(LevelType.MicrowaveTable, crumbs, new Vector4(-180f, -10f, 0f, 80f), new Vector4(180f, -10f, 0f, -100f),
                Bunch(-80f, -20f, 20f, 20), Bunch(80f, -20f, 20f, 20)),
            // rice on the floor of the room: two bags' worth (LeafManager fills a bag with 100)
            new LevelWithLeafs { levelType = LevelType.Floor, isGarbageCollectLevel = true, levelLeafBunches = new List<LevelLeafBunch> { Bunch(-187f, 200f, 8f, 100), Bunch(-300f, 160f, 30f, 100) } }
        };

        // the microwave stands on the back of its table: the crumbs bounce off it
        Wall(LevelObject(Level(gm, LevelType.MicrowaveTable), level).transform, 0f, 40f, 100f, 40f);

        BuildFloor(gm, leafManager, LevelObject(Level(gm, LevelType.Floor), level).transform);
        Place(gm, LevelType.Table2, new Vector2(0f, -20f));
        Place(gm, LevelType.Shelfs, new Vector2(-20f, 0f));
        Place(gm, LevelType.MicrowaveRoof, new Vector2(0f, -20f));
        Place(gm, LevelType.MicrowaveTable, new Vector2(0f, -60f));
        // the room: x -400 to -10, y 110 to 256; the dumpster behind its back-left window (LeafManager: near (-376, 200))
        LevelModel floor = Place(gm, LevelType.Floor, new Vector2(-187f, 150f));
        floor.minCamPosition = new Vector2(-208f, 183f);
        floor.maxCamPosition = new Vector2(-202f, 183f);
    }

    // The Floor: the garbage bag against the back wall (LevelFloor's arrow points down at it from (-187, 267)), the bag
    // the player carries and the one that flies to the dumpster, the room's walls, and LevelFloor for its tips.
    static void BuildFloor(GameManager gm, LeafManager leafManager, Transform floor)
    {
        floor.gameObject.AddComponent<LevelFloor>();
        // empty, then from 7, 50 and 100 crumbs in it (full)
        leafManager.garbageBagSprites = Blanks(4, 18, 18);
        leafManager.garbageBagSr = Sr("GarbageBag", floor, leafManager.garbageBagSprites[0], -187f, 250f);
        leafManager.flyingGarbageBag = Sr("FlyingGarbageBag", floor, leafManager.garbageBagSprites[3], 0f, 0f, false);
        // it leaves from where the character carries it (CharacterController puts the bag at (10, -11))
        leafManager.startFlyingBagOffset = new Vector3(10f, -11f, 0f);
        leafManager.flyingBagSpeed = 1.5f;
        gm.levelManager.characterController.garbageBugSr = Sr("CarriedGarbageBag", gm.levelManager.characterController.transform, leafManager.garbageBagSprites[3], 0f, 0f, false);

        Wall(floor, -205f, 261f, 410f, 10f);
        Wall(floor, -205f, 105f, 410f, 10f);
        Wall(floor, -405f, 183f, 10f, 166f);
        Wall(floor, -5f, 183f, 10f, 166f);
    }

    static LevelWithLeafs LeafFloor(LevelType levelType, Color riceColor, Vector4 leftAndTop, Vector4 rightAndBottom, params LevelLeafBunch[] bunches)
    {
        Vector2 left = new Vector2(leftAndTop.x, leftAndTop.y), top = new Vector2(leftAndTop.z, leftAndTop.w);
        Vector2 right = new Vector2(rightAndBottom.x, rightAndBottom.y), bottom = new Vector2(rightAndBottom.z, rightAndBottom.w);
        // LeafManager: a crumb falls past the back edges (up) when left of them, past the front edges (down) when right
        return new LevelWithLeafs
        {
            levelType = levelType, riceColor = riceColor, levelLeafBunches = new List<LevelLeafBunch>(bunches),
            leafBorderUpLeft = new Vector4(left.x, left.y, top.x, top.y), leafBorderUpRight = new Vector4(top.x, top.y, right.x, right.y),
            leafBorderDownLeft = new Vector4(left.x, left.y, bottom.x, bottom.y), leafBorderDownRight = new Vector4(bottom.x, bottom.y, right.x, right.y)
        };
    }

    static LevelLeafBunch Bunch(float x, float y, float radius, int count) =>
        new LevelLeafBunch { leafBunchPosition = new Vector2(x, y), leafBunchRadiusMinMaxPow = new Vector3(0f, radius, 0.5f), leafCount = count };

    static void Wall(Transform parent, float x, float y, float width, float height)
    {
        GameObject wall = Go("Wall", parent, x, y);
        wall.layer = WallLayer;
        Box(wall, width, height);
    }
}
