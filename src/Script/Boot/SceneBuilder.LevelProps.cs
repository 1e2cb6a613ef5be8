using System.Collections.Generic;
using UnityEngine;

// The levels with a rule of their own and the props it works on (the sink's stick, the vent's bolts and cover, the
// lifts, the flowers, the ice, the mushrooms, the beef's stalks, the oven's door, the fly): each level's script in an
// object of its levelRoomsAndObjects with the children and references it reads, and the level's items placed where its
// script's coordinates put them. In these levels the camera stays at the origin: screen = world + (192, 108).
public static partial class SceneBuilder
{
    /// <summary>
    /// The lifts, the fly's walls and the stick all use the characterController, sprayController
    /// and itemToCleanManager, so the level manager's references must already be wired when this
    /// runs.
    /// </summary>
    static void BuildLevelProps(GameManager gm)
    {
        Transform level = gm.levelManager.transform;
        GameObject firePrefab = gm.levelManager.sprayController.firePrefab;

        // the player's feet: the lifts' trigger detectors and the fly's walls meet him there
        Box(gm.levelManager.characterController.gameObject, 12f, 8f);

        // the small things: the sink's stick, the vent's and the beef's clumps (the meatballs), the cat's bowl (the
        // ellipse LevelCatBowl takes for it)
        foreach (ItemToCleanData data in Resources.LoadAll<ItemToCleanData>("ItemsToCleanData"))
        {
            // Clumps are matched by name, not by type. Any other data gets the zero size and keeps
            // its own sprites, because the check below skips it.
            Vector2Int size = data.type == ItemToCleanType.Stick ? new Vector2Int(12, 40)
                : data.uniqueName.StartsWith("Clump") ? new Vector2Int(24, 24)
                : data.type == ItemToCleanType.CatBowl ? new Vector2Int(54, 36)
                : Vector2Int.zero;
            if (size.x > 0)
            {
                // Main and mold sprites are both replaced at the same size, so the two layers over
                // an item always line up.
                data.mainSprite = Blank(size.x, size.y);
                data.moldSprite = Blank(size.x, size.y);
            }
        }

        // The coffee corner in BuildLevelScenery uses this sink's water material only if this sink
        // exists when it runs. Otherwise it makes a material of its own.
        BuildKitchenSink(Place(gm, LevelType.KitchenSink, new Vector2(30f, -10f), new Vector2(-60f, 10f), new Vector2(-130f, 40f)), level, gm);
        BuildVent(Place(gm, LevelType.Ventilation, new Vector2(0f, -40f), new Vector2(100f, 5f), new Vector2(100f, 75f), new Vector2(-70f, 50f), new Vector2(-43f, 50f), new Vector2(-16f, 50f)), level);
        BuildWindowPlant(Place(gm, LevelType.WindowPlant, new Vector2(40f, -40f), new Vector2(110f, 20f)), level);
        // This pairs with the locked PumpkinCup mini bonus that BuildWindowPlant puts up the
        // window.
        gm.levelTypes.levelBonuses.Add(new LevelBonus { levelType = LevelType.WindowPlant, bonusType = BonusType.PumpkinCup });
        BuildFreezerJuice(Place(gm, LevelType.FridgeFreezerJuice, new Vector2(0f, -50f), new Vector2(0f, 70f), new Vector2(-50f, 0f), new Vector2(50f, 0f)), level, firePrefab);
        BuildSewer(Place(gm, LevelType.Sewers, new Vector2(0f, -40f), new Vector2(-70f, -45f), new Vector2(-60f, 60f), new Vector2(60f, 60f), new Vector2(70f, -45f)), level, firePrefab);
        BuildInWall(Place(gm, LevelType.InsideTheWall, new Vector2(0f, -40f), new Vector2(0f, 20f)), level, firePrefab);
        // the beef's bowl mat and the beef; the meatballs land in a row on the floor
        Vector2[] beef = new Vector2[12];
        beef[0] = new Vector2(-110f, 20f);
        beef[1] = new Vector2(0f, 20f);
        // The meatballs sit 30 apart along y -80: i 0 is at x -135 and i 9 is at x 135, so the row
        // is centred on the origin.
        for (int i = 0; i < 10; i++)
        {
            beef[i + 2] = new Vector2(-135f + 30f * i, -80f);
        }

        BuildGroundBeef(Place(gm, LevelType.GroundBeef, new Vector2(0f, -40f), beef), level);
        BuildOven(Place(gm, LevelType.Oven, new Vector2(0f, -40f), new Vector2(0f, 20f)), level);
        BuildCatBowl(Place(gm, LevelType.CatBowl, new Vector2(0f, -40f), new Vector2(22f, 27f)), level);
        BuildFly(Place(gm, LevelType.FridgeLevel3ForFly, new Vector2(0f, -40f), new Vector2(0f, 20f)), level);
    }

    // the stick (12 x 40) stands at x 57 above pointNearStick (57, 12), where the player mixes the water with it
    static void BuildKitchenSink(LevelModel model, Transform level, GameManager gm)
    {
        LevelSinkController sink = LevelObject<LevelSinkController>(model, level);
        Transform t = sink.transform;

        // the stick to wash: an item to clean of the level's object (not one of the level's items)
        GameObject stick = Object.Instantiate(gm.levelManager.itemToCleanManager.itemToCleanPrefab, t);
        stick.name = "Stick";
        // The stick is 40 tall, so centred at y 45 it spans 25 to 65, clear above pointNearStick's
        // y 12.
        stick.transform.position = new Vector3(57f, 45f, 0f);
        // Instantiate bypasses Go, so each part is added to created here. Otherwise
        // FillBlankReferences would never reach them.
        foreach (Transform part in stick.GetComponentsInChildren<Transform>(true))
        {
            created.Add(part.gameObject);
        }

        sink.stickItemToClean = stick.GetComponent<ItemToClean>();
        // Array.Find gives null when no data has type Stick.
        sink.stickItemToClean.itemToCleanData = System.Array.Find(Resources.LoadAll<ItemToCleanData>("ItemsToCleanData"), d => d.type == ItemToCleanType.Stick);
        sink.stickItemToClean.isLevelObject = true;
        sink.stickItemToClean.initRadius = gm.balanceParameters.initRadiusForLevels;
        sink.stickItemToClean.initSprayLerp = 0.12f;
        sink.stickItemToClean.growingSpeed = 0.08f;
        sink.stickShaderBuffer = sink.stickItemToClean.shaderBuffer;

        // the washed stick in the water: the player points at it and clicks
        sink.stickAnimator = Add<Animator>("StickInWater", t, 57f, 40f);
        Sr("StickSprite", sink.stickAnimator.transform, Blank(12, 40));
        // The click box is 16 wide over the 12-wide sprite: 2 spare pixels on each side.
        Box(sink.stickAnimator.gameObject, 16f, 40f);
        sink.stickMouseZoneColliderController = sink.stickAnimator.gameObject.AddComponent<MouseZoneColliderController>();

        sink.waterMaterial = NewMaterial();
        Sr("Water", t, Blank(96, 48), -60f, 10f).material = sink.waterMaterial;
        sink.walls = Go("Walls", t);
    }

    // a lift: its floor (the trigger the player stands in) and its four arrows, which the washer's aim moves it by
    static LiftController Lift(Transform parent, float x, float y, int boundsIndex, out TriggerDetector floor)
    {
        // boundsIndex tells which bounds the lift is kept in: 1 for the vent and 2 for the window
        // plant.
        LiftController lift = Add<LiftController>("Lift", parent, x, y);
        Sr("LiftSprite", lift.transform, Blank(32, 8));
        lift.boundsIndex = boundsIndex;
        // at most about a pixel a frame along the arrow (the directions are 2 long), full speed in half a second
        lift.movingSpeedMax = 0.5f;
        lift.speedIncConst = 1f;
        // The left and right arrows sit 24 out from the centre, just past the 32-wide floor's edge
        // at 16. The up arrow is 40 above and the down arrow 12 below.
        lift.leftArrowCollider = Box("LeftArrow", lift.transform, -24f, 8f, 8f, 8f);
        lift.rightArrowCollider = Box("RightArrow", lift.transform, 24f, 8f, 8f, 8f);
        lift.upArrowCollider = Box("UpArrow", lift.transform, 0f, 40f, 8f, 8f);
        lift.downArrowCollider = Box("DownArrow", lift.transform, 0f, -12f, 8f, 8f);
        floor = Go("LiftFloor", lift.transform).AddComponent<TriggerDetector>();
        // The floor is a trigger so the player's solid feet box passes into it and is detected
        // rather than blocked.
        Box(floor.gameObject, 28f, 14f, true);
        return lift;
    }

    // the vent's cover (-43, 50) held by its bolts (-101, 6) and (-25, 44), the items behind it; the lift goes up by the
    // vent's wall (boundsIndex 1)
    static void BuildVent(LevelModel model, Transform level)
    {
        LevelVent vent = LevelObject<LevelVent>(model, level);
        Transform t = vent.transform;
        vent.ventCover = Sr("VentCover", t, Blank(84, 30)).gameObject;
        vent.boltLeft = Sr("BoltLeft", t, Blank(6, 6)).gameObject;
        vent.boltRight = Sr("BoltRight", t, Blank(6, 6)).gameObject;
        // The bolt that falls out is built as a scene object and then handed to Prefab as the
        // template.
        GameObject boltOut = Go("BoltOut");
        boltOut.AddComponent<Bolt>();
        boltOut.AddComponent<SpriteRenderer>().sprite = Blank(6, 6);
        vent.boltOutPrefab = Prefab(boltOut);
        // the vent's wall hides while the player is up in the open vent (above the cover's line)
        vent.wallThreshold1 = 65f;
        vent.wallObject = Go("Wall", t);
        vent.roomEdgesGo = Go("RoomEdges", t);
        vent.liftEdgesGo = Go("LiftEdges", t);
        vent.liftController = Lift(t, -105f, 30f, 1, out vent.liftTriggerDetector);
    }

    // the plant's flowers up the window, reached by the lift (boundsIndex 2); the bonus the watered flowers unlock
    static void BuildWindowPlant(LevelModel model, Transform level)
    {
        LevelWindowPlant plant = LevelObject<LevelWindowPlant>(model, level);
        Transform t = plant.transform;
        plant.flowerSprites = Blanks(3, 12, 16);
        plant.flowers = new List<Flower>();
        // The three flowers are 25 apart, one for each of the three flower sprites.
        foreach (Vector2 p in new[] { new Vector2(-80f, 100f), new Vector2(-55f, 105f), new Vector2(-30f, 100f) })
        {
            Flower flower = Add<Flower>("Flower", t, p.x, p.y);
            flower.sr = flower.gameObject.AddComponent<SpriteRenderer>();
            flower.sr.sprite = Blank(12, 16);
            plant.flowers.Add(flower);
        }

        plant.roomEdgesGo = Go("RoomEdges", t);
        plant.liftEdgesGo = Go("LiftEdges", t);
        plant.liftController = Lift(t, -55f, 25f, 2, out plant.liftTriggerDetector);
        MiniBonus(t, BonusType.PumpkinCup, -55f, 80f).isLocked = true;
    }

    // the ice over items 1 and 2
    static void BuildFreezerJuice(LevelModel model, Transform level, GameObject firePrefab)
    {
        LevelFreezerJuice juice = LevelObject<LevelFreezerJuice>(model, level);
        juice.iceSprites = Blanks(3, 64, 64);
        juice.firePrefab = firePrefab;
        // This reads itemsOnLevel[1] and [2], so the level needs at least three items. Each ice
        // adds one entry to iceSrs, iceColliders and iceHps in the same order, so index k of each
        // list belongs to the same ice.
        for (int i = 1; i <= 2; i++)
        {
            SpriteRenderer ice = Sr("Ice" + i, juice.transform, null, model.itemsOnLevel[i].position.x, model.itemsOnLevel[i].position.y);
            juice.iceSrs.Add(ice);
            juice.iceColliders.Add(Box(ice.gameObject, 64f, 64f));
            // Each ice starts at full hp, 1.
            juice.iceHps.Add(1f);
        }
    }

    // two mushrooms to burn, each with its highlight (LevelSewer and LevelInWall)
    static void Mushrooms(Transform t, float x, out SpriteRenderer mushroom1, out SpriteRenderer mushroom2, out Collider2D collider1, out Collider2D collider2, List<HighlightItem> highlights)
    {
        // The mushrooms are mirrored at -x and x: ±140 in the sewer and ±100 inside the wall.
        mushroom1 = Sr("Mushroom1", t, null, -x, 20f);
        mushroom2 = Sr("Mushroom2", t, null, x, 20f);
        collider1 = Box(mushroom1.gameObject, 16f, 16f);
        collider2 = Box(mushroom2.gameObject, 16f, 16f);
        foreach (SpriteRenderer mushroom in new[] { mushroom1, mushroom2 })
        {
            // The highlight is a child of its mushroom so it moves with it, and srControll points
            // it at that mushroom's renderer.
            HighlightItem highlight = Add<HighlightItem>("Highlight", mushroom.transform);
            highlight.sr = highlight.gameObject.AddComponent<SpriteRenderer>();
            highlight.srControll = mushroom;
            highlights.Add(highlight);
        }
    }

    // the sewer's wall along y = x / 2: above it the player is behind the wall, and the puddles 0 and 3 before it lock
    static void BuildSewer(LevelModel model, Transform level, GameObject firePrefab)
    {
        LevelSewer sewer = LevelObject<LevelSewer>(model, level);
        Transform t = sewer.transform;
        sewer.wallThreshold = 0f;
        sewer.wallObject = Go("Wall", t);
        sewer.movingGarbage = Sr("MovingGarbage", t, Blank(24, 16)).gameObject;
        sewer.mushroomSprites = Blanks(4, 16, 16);
        sewer.firePrefab = firePrefab;
        Mushrooms(t, 140f, out sewer.mushroom1, out sewer.mushroom2, out sewer.mushroom1Collider, out sewer.mushroom2Collider, sewer.highlightItems);
    }

    static void BuildInWall(LevelModel model, Transform level, GameObject firePrefab)
    {
        LevelInWall inWall = LevelObject<LevelInWall>(model, level);
        Transform t = inWall.transform;
        inWall.mushroomSprites = Blanks(4, 16, 16);
        inWall.firePrefab = firePrefab;
        Mushrooms(t, 100f, out inWall.mushroom1, out inWall.mushroom2, out inWall.mushroom1Collider, out inWall.mushroom2Collider, inWall.highlightItems);
        // Each mushroom gets a material of its own, so the hue change of the burning one leaves
        // the other unchanged.
        inWall.mushroomMaterials = new List<Material> { NewMaterial(), NewMaterial() };
        inWall.mushroom1.material = inWall.mushroomMaterials[0];
        inWall.mushroom2.material = inWall.mushroomMaterials[1];
        // the burning mushroom reddens (hue up, the rest down) and quivers a little
        inWall.mushroomHuePower = new Vector3(0.3f, 0.5f, 0.5f);
        inWall.mushroomHueVibration = new Vector3(3f, 0.05f, 0f);
    }

    // two stalks of seven nodes rise from the beef; each drops the meatballs of its five lowest nodes (items 2 to 6 and
    // 7 to 11)
    static void BuildGroundBeef(LevelModel model, Transform level)
    {
        LevelGroundBeef beef = LevelObject<LevelGroundBeef>(model, level);
        // One node template, with its highlight child, serves both stalks.
        SpriteRenderer node = Go("StalkNode").AddComponent<SpriteRenderer>();
        HighlightItem highlight = Add<HighlightItem>("Highlight", node.transform);
        highlight.sr = highlight.gameObject.AddComponent<SpriteRenderer>();
        highlight.srControll = node;
        GameObject nodePrefab = Prefab(node.gameObject);
        beef.stalks = new List<WobblyStalk>();
        for (int i = 0; i < 2; i++)
        {
            // The stalks stand at x -16 and 16, 40 above the beef's object.
            WobblyStalk stalk = Add<WobblyStalk>("Stalk" + i, beef.transform, i == 0 ? -16f : 16f, 40f);
            stalk.nodePrefab = nodePrefab;
            stalk.nodeSprites = Blanks(7, 6, 6).ToArray();
            // the nodes 8 pixels apart; the top node burns off in under a second
            stalk.nodeDistanceMax = 8f;
            stalk.hpDecrease = 1.2f;
            stalk.levelGroundBeef = beef;
            // Stalk 0 counts its meatballs from offset 0 and stalk 1 from offset 5, so they never
            // share a meatball.
            stalk.increaseIndexOfMeatball = 5 * i;
            beef.stalks.Add(stalk);
        }
    }

    // the oven's door before its big item; its wall hides while the player is right of x 100 once the item is clean
    static void BuildOven(LevelModel model, Transform level)
    {
        LevelOven oven = LevelObject<LevelOven>(model, level);
        oven.wallThreshold1 = 100f;
        oven.wallObject = Go("Wall", oven.transform);
        oven.ovenDoor = Sr("OvenDoor", oven.transform, Blank(72, 72), 0f, 20f).gameObject;
    }

    // the bowl (22, 27) is washed only from the corner the tip's arrow (111, 6) points to: above y = -90 + x / 2 and
    // y = 20 - x / 2, below y = -20 + x / 2
    static void BuildCatBowl(LevelModel model, Transform level)
    {
        LevelCatBowl catBowl = LevelObject<LevelCatBowl>(model, level);
        catBowl.wallThreshold1 = -90f;
        catBowl.wallThreshold2 = 20f;
        catBowl.wallThreshold3 = -20f;
    }

    // the fly in the fridge, bouncing off its four walls
    static void BuildFly(LevelModel model, Transform level)
    {
        GameObject fridge = LevelObject(model, level);
        // The side walls are 10 wide at ±165, so their inner faces are at ±160. The top and bottom
        // are 10 tall at ±100, inner faces at ±95. Being 340 long, they reach x ±170 and close the
        // corners.
        Box("WallLeft", fridge.transform, -165f, 0f, 10f, 216f);
        Box("WallRight", fridge.transform, 165f, 0f, 10f, 216f);
        Box("WallTop", fridge.transform, 0f, 100f, 340f, 10f);
        Box("WallBottom", fridge.transform, 0f, -100f, 340f, 10f);

        BzzController fly = Add<BzzController>("Fly", fridge.transform, 60f, 40f);
        // The fly needs a body of its own for its box to collide with the walls, which have none.
        fly.gameObject.AddComponent<Rigidbody2D>();
        Box(fly.gameObject, 6f, 6f);
        fly.sr = fly.gameObject.AddComponent<SpriteRenderer>();
        fly.sr.sprite = Blank(8, 8);
        fly.animator = fly.gameObject.AddComponent<Animator>();
        // wet after a second under the spray, stuck after two and a half; it dries at 0.3 of that pace
        fly.wetAndStickyThresholds = new Vector3(1f, 2.5f, 3.5f);
        fly.baseSpeed = 20f;
    }
}
