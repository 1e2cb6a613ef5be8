using System;
using System.Collections.Generic;
using UnityEngine;

// Every level of the level orders in its plainest working form: its mission text key, its reward, its point on the
// mission map, and items to clean, as many as the level's own script indexes (itemsToClean[n]).
public static partial class SceneBuilder
{
    // the items of each level; the first entries are the ones the level's script reads by index
    // (the leaf-blower levels have crumbs to blow off instead: SceneBuilder.Leaves)
    static readonly Dictionary<LevelType, ItemToCleanType[]> levelItems = new Dictionary<LevelType, ItemToCleanType[]>
    {
        // the tutorial: its front door (SceneBuilder.Level)
        [LevelType.IntroDoor] = new[] { ItemToCleanType.DoorRust },
        [LevelType.FridgeLevel1] = new[] { ItemToCleanType.JarOrange },
        [LevelType.FridgeFreezer] = new[] { ItemToCleanType.FreezerMoldPuddleUpd },
        [LevelType.FridgeLevel2] = new[] { ItemToCleanType.JarWhite },
        [LevelType.Table1] = new[] { ItemToCleanType.PuddleTable1 },
        [LevelType.Coffee] = new[] { ItemToCleanType.Coffeenik },
        [LevelType.FridgeLevel3ForFly] = new[] { ItemToCleanType.FridgeHandle },
        // LevelSinkController: 1 hidden until the stick is mixed
        [LevelType.KitchenSink] = new[] { ItemToCleanType.Sink, ItemToCleanType.SinkTap },
        // LevelFridgeDoorBottom: the last two are the special spray's
        [LevelType.FridgeDoorBottom] = new[] { ItemToCleanType.FridgeDoorStain1Down, ItemToCleanType.FridgeDoorStain2Down, ItemToCleanType.FridgeDoorStain3Down },
        // LevelGarageToCleanController: 0 in front of the door, 1 and 2 behind it
        [LevelType.GarageClean] = new[] { ItemToCleanType.GarageDoor, ItemToCleanType.GarageMatches, ItemToCleanType.GarageRack },
        [LevelType.FridgeDoorLift] = new[] { ItemToCleanType.FridgeDoorStain1Up },
        [LevelType.DishDryer] = new[] { ItemToCleanType.DryerRustLeft },
        // LevelCatBowl: 0 the bowl
        [LevelType.CatBowl] = new[] { ItemToCleanType.CatBowl },
        [LevelType.KitchenDrawer] = new[] { ItemToCleanType.Napkin },
        // LevelBreakfastStation: 0 the cup with the tea bag
        [LevelType.BreakfastStation] = new[] { ItemToCleanType.CoffeeCup },
        [LevelType.WindowPlant] = new[] { ItemToCleanType.MoldOnWallsL },
        // LevelOven: 0 the oven's big item
        [LevelType.Oven] = new[] { ItemToCleanType.MoldFromDoor },
        [LevelType.CeilingFan] = new[] { ItemToCleanType.SpiderWeb1 },
        [LevelType.JunkDrawer] = new[] { ItemToCleanType.Salt },
        [LevelType.PipeMaze] = new[] { ItemToCleanType.Clump1 },
        [LevelType.CupsAndSaucers] = new[] { ItemToCleanType.CoffeeCup2 },
        [LevelType.APackageOfCookies] = new[] { ItemToCleanType.Cookie1 },
        [LevelType.SpiceRack] = new[] { ItemToCleanType.SoySauce },
        // LevelVent: 0 before the bolts, 2 to 4 behind the cover
        [LevelType.Ventilation] = new[] { ItemToCleanType.ShelfWall, ItemToCleanType.SpiderWeb2, ItemToCleanType.Clump2, ItemToCleanType.Clump3, ItemToCleanType.Clump4 },
        [LevelType.BreadBin] = new[] { ItemToCleanType.Cookie2 },
        // LevelFreezerJuice: 1 and 2 frozen under the two ices
        [LevelType.FridgeFreezerJuice] = new[] { ItemToCleanType.GlassJuice, ItemToCleanType.FrzCherry, ItemToCleanType.FrzBlueberry },
        // LevelSewer: 0 and 3 locked behind the wall
        [LevelType.Sewers] = new[] { ItemToCleanType.PuddleBig01, ItemToCleanType.GraffitiRat, ItemToCleanType.GraffitiGuy, ItemToCleanType.PuddleColor },
        [LevelType.BehindTheFridge] = new[] { ItemToCleanType.FridgeRust1 },
        // LevelCanCastle: 0 to 4 inside the castle, the rest outside
        [LevelType.CanCastle] = new[] { ItemToCleanType.Can, ItemToCleanType.CanCat, ItemToCleanType.JarOrange, ItemToCleanType.JarWhite, ItemToCleanType.SoySauceBig, ItemToCleanType.MoldOnWallsR },
        [LevelType.GarbageZone] = new[] { ItemToCleanType.Garbage },
        [LevelType.InsideTheWall] = new[] { ItemToCleanType.DdWallDirtLeft },
        [LevelType.InsideTheVentilation] = new[] { ItemToCleanType.DdWallDirtRight },
        [LevelType.GasStovetop] = new[] { ItemToCleanType.CoffeePuddle01 },
        // LevelGroundBeef: 1 the beef, 2 to 11 the meatballs the stalks drop
        [LevelType.GroundBeef] = new[]
        {
            ItemToCleanType.BowlMat, ItemToCleanType.CatFood, ItemToCleanType.Clump1, ItemToCleanType.Clump2, ItemToCleanType.Clump3,
            ItemToCleanType.Clump4, ItemToCleanType.Clump1, ItemToCleanType.Clump2, ItemToCleanType.Clump3, ItemToCleanType.Clump4,
            ItemToCleanType.Clump1, ItemToCleanType.Clump2
        },
        [LevelType.DemoWishlist] = new[] { ItemToCleanType.AddToWishlist }
    };

    static LevelModel Level(GameManager gm, LevelType levelType) => gm.levelTypes.levels.Find(l => l.levelType == levelType);

    // the level's player start and its items' positions, the camera held at the origin
    static LevelModel Place(GameManager gm, LevelType levelType, Vector2 player, params Vector2[] items)
    {
        LevelModel model = Level(gm, levelType);
        model.playerInitPosition = player;
        model.minCamPosition = Vector2.zero;
        model.maxCamPosition = Vector2.zero;
        for (int i = 0; i < items.Length; i++)
        {
            model.itemsOnLevel[i].position = items[i];
        }

        return model;
    }

    // the level's own object, inactive until the level starts it
    static GameObject LevelObject(LevelModel model, Transform level)
    {
        GameObject go = Go(model.levelType + "Objects", level, active: false);
        model.levelRoomsAndObjects.Add(go);
        return go;
    }

    static T LevelObject<T>(LevelModel model, Transform level) where T : Component => LevelObject(model, level).AddComponent<T>();

    static void BuildLevels(GameManager gm)
    {
        List<List<LevelType>> orders = gm.levelTypes.GetAllLevelTypes();
        ItemToCleanData[] data = Resources.LoadAll<ItemToCleanData>("ItemsToCleanData");
        foreach (LevelModel level in gm.levelTypes.levels)
        {
            level.missionText = "level." + level.levelType.ToString().ToLower() + ".mission";

            // the map: a row a branch (the base branch's twenty in two rows of ten), 24 pixels apart, left of the
            // mission panel; the demo's last level (in no order of the full game) at the end of the base branch
            int branch = orders.FindIndex(order => order.Contains(level.levelType));
            int index = branch < 0 ? 20 : orders[branch].IndexOf(level.levelType);
            level.missionPoint = branch <= 0
                ? new Vector2(-170f + 24f * (index % 10) + 240f * (index / 20), 80f - 24f * (index / 10 % 2))
                : new Vector2(-170f + 24f * index, 32f - 24f * (branch - 1));

            // a level pays in fresh cash and coins; the garage pays by its toy packs, the tutorial nothing
            if (level.levelType != LevelType.Garage && level.levelType != LevelType.IntroDoor && level.levelType != LevelType.DemoWishlist)
            {
                level.missionFreshCash = 100;
                level.missionCoins = 1;
            }

            if (!levelItems.TryGetValue(level.levelType, out ItemToCleanType[] items))
            {
                continue;
            }

            // the items in rows of up to five, 72 apart, from y 20 up; the player below them, the camera following
            // him up the rows
            int rows = (items.Length + 4) / 5;
            level.playerInitPosition = new Vector2(0f, -40f);
            level.minCamPosition = Vector2.zero;
            level.maxCamPosition = new Vector2(0f, 64f * (rows - 1));
            for (int i = 0; i < items.Length; i++)
            {
                int inRow = Math.Min(5, items.Length - i / 5 * 5);
                Vector2 position = new Vector2((i % 5 - (inRow - 1) * 0.5f) * 72f, 20f + i / 5 * 64f);
                ItemToCleanData itemData = Array.Find(data, d => d.type == items[i]);
                level.itemsOnLevel.Add(new LevelItemModel { itemToCleanType = items[i], itemToCleanData = itemData, position = position, growSpeed = 0.08f, lerpSpray = 0.12f, shrink = 1f, radiusMult = 1f });
            }
        }
    }
}
