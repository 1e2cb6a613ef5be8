using System.Collections.Generic;
using UnityEngine;

// The own rules of single levels, each placed in its level's objects (LevelModel.levelRoomsAndObjects) with what it
// reads: the drawers' walls and fire places, the coffee corner's water, the walls and roofs that hide as the player
// walks behind them, the hints of the wrong tool, the can castle's two rooms, the tea bag, the ceiling fan's
// background, the wind inside the ventilation, the googly eyes. Screen = world + (192, 108) while the camera is at rest.
public static partial class SceneBuilder
{
    static void BuildLevelScenery(GameManager gm)
    {
        Transform parent = gm.levelManager.transform;
        // a level's own object, shown only while its level is played
        T LevelScript<T>(LevelType levelType) where T : Component => LevelObject<T>(Level(gm, levelType), parent);

        // the drawers: the back wall shows while the player stands behind both slopes; a fire place the flamethrowers
        // aim at (within 4 pixels) catches fire and any other tool aimed at it puts it out
        foreach (LevelType drawer in new[] { LevelType.KitchenDrawer, LevelType.JunkDrawer })
        {
            LevelDrawer levelDrawer = LevelScript<LevelDrawer>(drawer);
            levelDrawer.wallThreshold1 = 40f;
            levelDrawer.wallThreshold2 = 40f;
            // The wall starts inactive because it shows only while the player is behind.
            levelDrawer.wallObject = Sr("Wall", levelDrawer.transform, Blank(160, 40), 0f, 90f, false).gameObject;
            levelDrawer.firePlaces = new List<ParticleSystem>
            {
                Add<ParticleSystem>("FirePlace", levelDrawer.transform, -50f, -20f), Add<ParticleSystem>("FirePlace", levelDrawer.transform, 50f, -20f)
            };
        }

        // the coffee corner's stream takes the water material the kitchen sink drains, and sets it back at its start
        LevelCoffeeController coffee = LevelScript<LevelCoffeeController>(LevelType.Coffee);
        // Find returns null when the sink level has no LevelSinkController, and ?. then gives a
        // null sink.
        LevelSinkController sink = Level(gm, LevelType.KitchenSink).levelRoomsAndObjects.Find(o => o.GetComponentInChildren<LevelSinkController>(true))?.GetComponentInChildren<LevelSinkController>(true);
        // Both levels hold the same Material object, so the sink's changes show in the coffee
        // stream.
        coffee.waterMaterial = sink ? sink.waterMaterial : NewMaterial();
        Sr("Water", coffee.transform, Blank(16, 48), 40f, 40f).material = coffee.waterMaterial;

        // the cups' back stays dirty until the flame branch's fifth level is beaten
        LevelCupsAndSaucers cups = LevelScript<LevelCupsAndSaucers>(LevelType.CupsAndSaucers);
        cups.backDirty = Sr("BackDirty", cups.transform, Blank(160, 60), 0f, 80f).gameObject;

        LevelDishDryer dryer = LevelScript<LevelDishDryer>(LevelType.DishDryer);
        dryer.wallThreshold1 = 40f;
        dryer.wallThreshold2 = 40f;
        dryer.wallObject = Sr("Wall", dryer.transform, Blank(160, 40), 0f, 90f, false).gameObject;

        // the bread bin's side wall hides while the player is right of its slanted edge
        LevelBreadBin breadBin = LevelScript<LevelBreadBin>(LevelType.BreadBin);
        breadBin.wallThreshold1 = 60f;
        breadBin.wallThresholdAngle = 0.5f;
        // Read with the slope of 0.5, the threshold 60 gives the slanted edge the wall hides
        // beyond.
        breadBin.wallObject = Sr("Wall", breadBin.transform, Blank(40, 120), 100f, 20f).gameObject;

        // the microwave's roof hides while the player is in under its door
        LevelMicrowaveTable microwaveTable = LevelScript<LevelMicrowaveTable>(LevelType.MicrowaveTable);
        microwaveTable.doorPosition = 10f;
        microwaveTable.microwaveRoofObjects = Sr("MicrowaveRoof", microwaveTable.transform, Blank(160, 40), 0f, 90f).gameObject;

        LevelScript<LevelMicrowaveRoof>(LevelType.MicrowaveRoof);
        LevelScript<LevelFridgeDoorBottom>(LevelType.FridgeDoorBottom);
        // the door's bottom: the first stain below the line, the special spray's two beyond it (y > 20 + x / 2)
        Place(gm, LevelType.FridgeDoorBottom, new Vector2(0f, -60f), new Vector2(70f, -40f), new Vector2(-70f, 40f), new Vector2(10f, 70f));

        // the package's front wall hides while the player is inside it
        LevelAPackageOfCookies package = LevelScript<LevelAPackageOfCookies>(LevelType.APackageOfCookies);
        package.wallThreshold1 = -60f;
        package.wallThreshold2 = -60f;
        package.wallThreshold3 = 80f;
        package.wallObject = Sr("Wall", package.transform, Blank(200, 40), 0f, -90f).gameObject;
        // the cookies give way to the pickaxe only, a strike lasting a frame or two: each takes a wide chip, and the
        // crumbs regrow slowly (some 20 well-aimed strikes clean a cookie, 60 striking it row by row)
        foreach (LevelType cookies in new[] { LevelType.APackageOfCookies, LevelType.BreadBin })
        {
            // Matching by the type's name prefix takes in every Cookie type, in the bread bin as
            // well as the package.
            Level(gm, cookies).itemsOnLevel.FindAll(i => i.itemToCleanType.ToString().StartsWith("Cookie")).ForEach(i =>
            {
                i.lerpSpray = 1f;
                i.radiusMult = 1.5f;
                i.growSpeed = 0.04f;
            });
        }

        BuildCanCastle(gm, LevelScript<LevelCanCastle>(LevelType.CanCastle));

        // the tea bag's string hangs from the cup (item 0) while it is dirty
        LevelBreakfastStation breakfast = LevelScript<LevelBreakfastStation>(LevelType.BreakfastStation);
        breakfast.teaBagString = Sr("TeaBagString", breakfast.transform, Blank(2, 24), 20f, 50f).gameObject;

        // the kitchen behind the ceiling fan moves at half the camera's pace
        LevelCeilingFan fan = LevelScript<LevelCeilingFan>(LevelType.CeilingFan);
        fan.backKitchen = Sr("BackKitchen", fan.transform, Blank(384, 216));
        fan.test = 0.5f;

        // the wind inside the ventilation gusts back and forth every 2 pi / 0.5 s; at its peak it adds 5 a frame to
        // the player's speed (a drift of 30 pixels a second against a walk of 60)
        LevelInVentilation vent = LevelScript<LevelInVentilation>(LevelType.InsideTheVentilation);
        // One gust cycle takes 2π / 0.5, about 12.6 seconds.
        vent.windFrequency = 0.5f;
        vent.windPow = 2f;
        vent.windPower = 1.25f;
        vent.windForceField = Add<ParticleSystemForceField>("WindForceField", vent.transform);
    }

    // The can castle: five items inside (0 to 4, up and right of the door's slope y = -9 - x / 2), one outside; the
    // player starts outside. The cat can (item 1) has googly eyes.
    static void BuildCanCastle(GameManager gm, LevelCanCastle castle)
    {
        castle.roomOut = Sr("RoomOut", castle.transform, Blank(384, 216), 0f, 0f).gameObject;
        // The inside room starts inactive because the player starts outside, and it is offset by
        // (40, 40), the same as maxCamPosition below.
        castle.roomIn = Sr("RoomIn", castle.transform, Blank(384, 216), 40f, 40f, false).gameObject;
        // beyond the castle's back walls (up and right) the player is outside again
        castle.wallThreshold1 = 100f;
        castle.wallThreshold2 = 100f;
        // Five positions lie above the door slope, for example (20, 40) against -19. The last one,
        // (-120, -20), lies below 51, so it is the one outside.
        Vector2[] positions = { new Vector2(20f, 40f), new Vector2(90f, 40f), new Vector2(160f, 40f), new Vector2(55f, 104f), new Vector2(125f, 104f), new Vector2(-120f, -20f) };
        Place(gm, LevelType.CanCastle, new Vector2(-40f, -60f), positions).maxCamPosition = new Vector2(40f, 40f);

        foreach (float x in new[] { -8f, 8f })
        {
            // The eyes are children of roomIn, so the world positions lose its (40, 40). The cat
            // can at (90, 40) puts them at local (42, 16) and (58, 16).
            GooglyEyes eye = Sr("GooglyEye", castle.roomIn.transform, Blank(8, 8), positions[1].x + x - 40f, positions[1].y + 16f - 40f).gameObject.AddComponent<GooglyEyes>();
            eye.pupil = Sr("Pupil", eye.transform, Blank(3, 3)).transform;
            eye.maxPupilRadius = 2f;
            eye.waterAffectRadius = 4f;
        }
    }
}
