using System.Collections.Generic;
using UnityEngine;

// The level screen: the level manager with its spray, character, items to clean and menu; the tutorial level of the
// front door (IntroDoor) with its door; the cut scenes; the spray's balance numbers.
public static partial class SceneBuilder
{
    /// <summary>
    /// Needs gm.balanceParameters and the level models that BuildData made.
    /// </summary>
    static void BuildLevel(GameManager gm)
    {
        BalanceParameters balance = gm.balanceParameters;
        // SprayController.CountSprayRadiusStrengthLerp: the spray's reach grows from the nozzle to the end of the line
        // (0 to 0.35 with the base tool) and scales initRadiusForLevels (30) into _Rad, a spot of 9 to 16 pixels; the
        // jet is strongest close to the nozzle (Lerp from min at the nozzle to max); the narrow back spray has strength 3
        balance.constSprayParamRadiusMin = 0.3f;
        balance.constSprayParamRadiusMax = 1f;
        balance.constSprayParamRadiusPow = 1f;
        balance.constSprayParamStrengthMin = 2f;
        // Strength runs from 2 at the nozzle down to 1 at the line's end.
        balance.constSprayParamStrengthMax = 1f;
        balance.constSprayParamStrengthPow = 1f;
        balance.constSprayParamLerpMin = 1f;
        balance.constSprayParamLerpMax = 1f;
        balance.constSprayParamLerpPow = 1f;
        // dirt washed below a quarter of its alpha stays washed; above it, it grows back
        balance.growThreshold = 0.25f;

        LevelManager lm = gm.levelManager;
        Transform level = lm.transform;
        HudManager hud = gm.hudManager;
        // Hidden until the wheel is opened.
        hud.wheelOfTools = Add<ActionWheel>("WheelOfTools", hud.transform, active: false);
        // the name of the hovered item under the dirt bar, shown with the level only (the home room shows its own)
        GameObject itemName = Go("LevelItemName", hud.transform, 0f, 100f);
        hud.levelGameplayHudObjects.Add(itemName);
        // Empty until an item is hovered; 8 below its holder at y 100, so at y 92.
        lm.text = Text("ItemName", itemName.transform, "", 0f, -8f);
        lm.cursorController = gm.cursorController;

        lm.characterController = BuildCharacter(level);
        lm.sprayController = Add<SprayController>("Spray", level);
        lm.sprayController.sprayEndPoint = Go("SprayEndPoint", lm.sprayController.transform);
        lm.sprayController.sprayMainPsrs = new List<ParticleSystemRenderer>();
        // Three main renderers, SprayMainPsr0 to SprayMainPsr2.
        for (int i = 0; i < 3; i++)
        {
            lm.sprayController.sprayMainPsrs.Add(Add<ParticleSystemRenderer>("SprayMainPsr" + i, lm.sprayController.transform));
        }

        lm.sprayController.tripleRadiusMax = 10f;
        lm.sprayController.tripleRadiusSpeed = 3f;
        lm.sprayController.triplePow = 1f;
        lm.sprayController.tripleAngleSpeed = 4f;
        lm.sprayController.moldDiffThreshold = 1f;

        lm.itemToCleanManager = Add<ItemToCleanManager>("ItemToCleanManager", level);
        // The home room gets this same prefab (BuildHomeRoomArrival).
        lm.itemToCleanManager.itemToCleanPrefab = ItemToCleanPrefab();
        lm.leafManager = Add<LeafManager>("LeafManager", level);

        lm.levelMenuButtons = Go("LevelMenu", level, active: false);
        lm.levelMenuButtonManager = MenuButtons(ButtonManagerType.LevelRoom, Go("LevelMenuButtons", level), lm.levelMenuButtons, 40f);
        // the menu's background: the home room's backs of the menu (0 home room, 1 settings, 2 level)
        lm.levelMenuButtonBackSr = Sr("MenuBack", lm.levelMenuButtons.transform, null);
        gm.homeRoomManager.homeRoomMenuButtonBackSprites = Blanks(3, 110, 120);

        // IntroDoor has a model, as BuildData makes one for every level type except
        // NoneCurrentBranchIsBeaten.
        BuildIntroDoor(Level(gm, LevelType.IntroDoor), level);
        BuildCutScenes(gm.cutSceneManager);
        BuildHomeRoomArrival(gm.homeRoomManager, lm.itemToCleanManager.itemToCleanPrefab);
    }

    // What the arrival in the home room after a level needs (the home room's own content is built elsewhere): its
    // items to clean (the same prefab), the locks of the next room, the map in each language, its menu.
    static void BuildHomeRoomArrival(HomeRoomManager homeRoom, GameObject itemToCleanPrefab)
    {
        homeRoom.itemToCleanPrefab = itemToCleanPrefab;
        // the door of the decor room (hovered over x 173 to 211): its two locks and its arrow, which slides to x 61
        // in the decor room
        Transform door = Go("NewRoomDoor", homeRoom.transform, 185f, 0f).transform;
        homeRoom.lockSrs = new List<SpriteRenderer>();
        for (int i = 0; i < 3; i++)
        {
            // The locks hang on the door at x 185, the place of the sticker-free DoorZone in
            // SceneBuilder.Bonuses.
            homeRoom.lockSrs.Add(Sr("Lock" + i, door, null));
        }

        homeRoom.lockSprites = Blanks(5, 16, 16);
        // One map sprite for each Language value, None included.
        homeRoom.mapSprites = Blanks(System.Enum.GetValues(typeof(Language)).Length, 64, 64);
        homeRoom.homeRoomMenuButtons = Go("HomeRoomMenu", homeRoom.transform, active: false);
        homeRoom.homeRoomMenuButtonManager = MenuButtons(ButtonManagerType.HomeRoom, Go("HomeRoomMenuButtons", homeRoom.transform), homeRoom.homeRoomMenuButtons, 40f);
    }

    // A screen's menu: the buttons sit under menu (in a level or the home room shown only while the menu is open, 5
    // buttons from y 40 down by 20); their manager (on holder) starts with the screen, as the screen's code sets up its
    // buttons before it first opens the menu.
    static ButtonManager MenuButtons(ButtonManagerType type, GameObject holder, GameObject menu, float firstButtonYPosition)
    {
        // holder needs a parent, since the settings objects are made beside it: here that parent
        // is the level or the home room.
        ButtonManager buttonManager = holder.AddComponent<ButtonManager>();
        buttonManager.buttonManagerType = type;
        // The prefab is made from a button with no parent.
        buttonManager.buttonPrefab = Prefab(Button("Button", null, 0f, 0f).gameObject);
        buttonManager.textSignPrefab = TextSignPrefab();
        buttonManager.buttonsParent = menu;
        // beside the menu, active with the screen: the settings signs are made (and localized) under it at Start
        buttonManager.settingsObjects = Go("SettingsObjects", holder.transform.parent);
        buttonManager.firstButtonYPosition = firstButtonYPosition;
        buttonManager.offsetBetweenButtons = 20f;
        buttonManager.settingsButtonsYOffset = 30f;
        return buttonManager;
    }

    static CharacterController BuildCharacter(Transform level)
    {
        CharacterController character = Add<CharacterController>("Character", level);
        // The body is added without a field that keeps it.
        character.gameObject.AddComponent<Rigidbody2D>();
        character.animator = character.gameObject.AddComponent<Animator>();
        character.sr = Sr("CharacterSprite", character.transform, Blank(28, 32));
        character.srGun = Sr("Gun", character.transform, Blank(16, 16));
        character.gunSprites = Blanks(6, 16, 16);
        character.bigGunSprites = Blanks(6, 16, 16);
        character.pickaxeGunSprites = Blanks(6, 16, 16);
        character.trueAxeGunSprites = Blanks(6, 16, 16);
        // the gun sprite by the angle of aim, from straight up to straight down
        character.angleGunValues = new List<float> { 60f, 30f, 0f, -30f, -60f };
        character.playerCenterOffset = new Vector3(0f, 12f, 0f);
        // 1 pixel a unit: a walk of 60 pixels a second (HudManager.OnLevelInc adds 5.5 a player level)
        character.moveSpeed = 60f;
        return character;
    }

    static GameObject ItemToCleanPrefab()
    {
        ItemToClean item = Go("Item To Clean").AddComponent<ItemToClean>();
        Transform t = item.transform;
        item.dynamicLayersController = item.gameObject.AddComponent<DynamicLayersController>();
        item.shadowSr = Sr("Shadow", t, null);
        item.mainSr = Sr("Main", t, null);
        item.moldSr = Sr("Mold", t, null);
        // Each dirt layer (mold, additional, burnt, water trail, foam) gets a buffer of its own;
        // shadow, main and highlight have none.
        item.shaderBuffer = Buffer(item.moldSr);
        item.moldAdditionalSr = Sr("MoldAdditional", t, null);
        item.shaderBufferAdd = Buffer(item.moldAdditionalSr);
        item.burntSr = Sr("Burnt", t, null, 0f, 0f, false);
        item.shaderBufferBurnt = Buffer(item.burntSr);
        item.highlightLayerSr = Sr("HighlightLayer", t, null, 0f, 0f, false);
        item.waterTrailSpriteRenderer = Sr("WaterTrail", t, null, 0f, 0f, false);
        item.waterTrailShaderBuffer = Buffer(item.waterTrailSpriteRenderer);
        item.foamSpriteRenderer = Sr("Foam", t, null, 0f, 0f, false);
        item.foamShaderBuffer = Buffer(item.foamSpriteRenderer);
        item.baseCollider = Go("BaseCollider", t);
        item.goTbdAfterCleaning = Go("AfterCleaning", t);
        // Shadow, burnt, water trail and foam are left out of the dynamic layers.
        item.dynamicLayersController.srs = new List<SpriteRenderer> { item.mainSr, item.moldSr, item.moldAdditionalSr, item.highlightLayerSr };

        item.moldMaterial = new Material(MoldShader.mold);
        item.moldInvMaterial = new Material(MoldShader.moldInv);
        item.blinkMaterialExample = NewMaterial();
        item.cosmoMaterialExample = NewMaterial();
        item.greenGlowMaterialExample = NewMaterial();
        item.glowMaterialExample = NewMaterial();
        item.highlightMoldMaterialExample = NewMaterial();
        item.waterTrailMaterial = NewMaterial();
        return Prefab(item.gameObject);
    }

    // the dirt buffer of a layer: half floats, as the slow regrowth (a thousandth a frame) is lost in 8-bit steps
    static ShaderBuffer Buffer(SpriteRenderer layer)
    {
        ShaderBuffer buffer = layer.gameObject.AddComponent<ShaderBuffer>();
        buffer.useARGBHalfTextureFormat = true;
        return buffer;
    }

    // The tutorial: a rusty front door (64 x 64) before the player; when it is washed it opens, and walking up through
    // it (past y 30) ends the level.
    static void BuildIntroDoor(LevelModel introDoor, Transform level)
    {
        IntroDoorScene scene = LevelObject<IntroDoorScene>(introDoor, level);
        // The door stands 20 up the scene, and its 72 x 68 edges 22 up around it.
        scene.doorAnimator = Add<Animator>("DoorOpen", scene.transform, 0f, 20f);
        Sr("DoorOpenSprite", scene.doorAnimator.transform, Blank(64, 64));
        scene.doorEdges = Sr("DoorEdges", scene.transform, Blank(72, 68), 0f, 22f).gameObject;
        scene.finishLine = 30f;
    }

    static void BuildCutScenes(CutSceneManager cutScenes)
    {
        Transform t = cutScenes.transform;
        // CutSceneManager animates the intro in 5 segments and the ending in 3; each lasts a little longer than the
        // last moment its Update animates
        List<GameObject> intro = new List<GameObject>();
        List<GameObject> ending = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            intro.Add(Go("IntroSegment" + i, t, active: false));
        }

        for (int i = 0; i < 3; i++)
        {
            ending.Add(Go("EndingSegment" + i, t, active: false));
        }

        cutScenes.scenes = new List<SceneGroup> { new SceneGroup { sceneSegments = intro }, new SceneGroup { sceneSegments = ending } };
        // One timer per segment, so the counts must stay 5 and 3: the intro lasts 4 + 3 + 3 + 4 +
        // 6 = 20 s, and the ending 3 + 4 + 20 = 27 s.
        cutScenes.timers = new List<TimerGroup>
        {
            new TimerGroup { segmentTimers = new List<float> { 4f, 3f, 3f, 4f, 6f } },
            new TimerGroup { segmentTimers = new List<float> { 3f, 4f, 20f } }
        };

        // the pieces each segment moves: 0 and 1 slide in (intro 0), 3 to 5 appear in turn (intro 1), 6 zooms out
        // (intro 4), 7 scrolls the credits (ending 2)
        Transform[] owners = { intro[0].transform, intro[0].transform, intro[0].transform, intro[1].transform, intro[1].transform, intro[1].transform, intro[4].transform, ending[2].transform };
        // Index 7 is ending 2's credits piece; EndingText is placed under customObjects[7] below,
        // so the owners' order must hold.
        cutScenes.customObjects = new List<GameObject>();
        for (int i = 0; i < owners.Length; i++)
        {
            cutScenes.customObjects.Add(Sr("Piece" + i, owners[i], Blank(64, 48)).gameObject);
        }

        cutScenes.customSpriteRenderers = new List<SpriteRenderer>
        {
            Sr("Glow", intro[0].transform, Blank(384, 216)), Sr("Frames", intro[2].transform, Blank(96, 96)),
            Sr("Frames", intro[3].transform, Blank(96, 96)), Sr("Flash", intro[4].transform, Blank(384, 216)),
            Sr("Frames", ending[0].transform, Blank(96, 96))
        };
        cutScenes.customAnimators = new List<Animator> { Add<Animator>("Runner", intro[4].transform) };
        cutScenes.customSprites = Blanks(8, 96, 96);
        // The first text holds the ending's words; the second sits on the credits piece.
        cutScenes.customTexts = new List<TMPro.TextMeshProUGUI> { Text("EndingTextSource", t, "Moldwasher\n\nThank you for playing!", 0f, 0f, false), Text("EndingText", cutScenes.customObjects[7].transform) };
        cutScenes.customVectors = new List<Vector3> { Vector3.zero };
        cutScenes.blackForegroundSr = Sr("BlackForeground", t, Blank(384, 216));
        // Starts blank, 95 below the centre.
        cutScenes.textSkipTheScene = Text("SkipTheScene", t, "", 0f, -95f);
    }
}
