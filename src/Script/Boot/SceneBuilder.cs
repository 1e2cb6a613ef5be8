/*
 * Builds the boot and main-menu scene in code. Build first puts the game's statics back to their
 * first-run values and empties the builder's caches. Between EngineLoop.BeginSceneLoad and
 * EndSceneLoad it then creates every object, wires the GameManager's references and runs
 * FillBlankReferences last. The partial builders it calls read fields assigned earlier in Build,
 * so their order matters. ResetGameStatics takes its snapshot on the first call and replays it on
 * each later one, so Build can run again in the same process.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

// The scene of the game, built in code: what the scene held for the boot and the main menu, in Unity's load order.
public static partial class SceneBuilder
{
    /// <summary>
    /// Null until the first Build; after that it holds the static fields seen at that moment,
    /// paired with their values, for each later Build to replay.
    /// </summary>
    static List<(FieldInfo field, object value)> gameStaticsAtStart;

    public static void Build(GameManager.GameBuildType buildType)
    {
        EngineLoop.Reset();
        // Statics are restored before anything is created, so objects built below see first-run
        // values rather than values left by an earlier Build.
        ResetGameStatics();
        // Emptied so that lookups by type, such as BuildTools' read of SpriteCollections, cannot
        // return an object from a previous scene.
        shared.Clear();
        created.Clear();
        blankTextures.Clear();

        EngineLoop.BeginSceneLoad();

        font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        font.material = NewMaterial();

        // all objects exist before any Awake; GameManager.Awake runs first, then RgBoot.Awake
        GameManager gm = Add<GameManager>("GameManager");
        RgBoot boot = Add<RgBoot>("RgBoot");
        boot.rgSoundManager = Add<RgSoundManager>("RgSoundManager", active: false);
        boot.rgInputManager = Add<RgInputManager>("RgInputManager", active: false);
        boot.gameManager = gm;

        // the release scene: saves on, no forced new game, the first level not overridden
        gm.GAME_BUILD_TYPE = buildType;
        gm.IS_SAVES_DISABLED = false;
        gm.DO_FORCE_NEW_GAME = false;
        gm.FIRST_LEVEL = LevelType.FridgeLevel1;

        gm.localizeHelper = Add<LocalizeHelper>("LocalizeHelper");
        gm.localizeHelper.baseFont = font;
        gm.localizeHelper.japanFont = font;
        gm.localizeHelper.chinaFont = font;

        BuildData(gm);

        gm.mainSfCamera = Add<Camera>("Main Camera");
        // Unity's camera looks along +z, so only objects at z greater than -10 can be in view.
        gm.mainSfCamera.transform.position = new Vector3(0f, 0f, -10f);
        gm.cameraController = gm.mainSfCamera.gameObject.AddComponent<CameraController>();
        Share(gm.cameraController);
        gm.cameraController.cameraMaterial = NewMaterial();

        BuildCursor(gm);

        GameObject ui = Go("UI");
        gm.gameVersion = Text("Version", Go("Holder", Go("VersionPanel", ui.transform, 150f, -100f).transform).transform);
        // The debug panel is created inactive; the timer text becomes its child and the HUD
        // builder is handed it.
        Transform debugPanel = Go("DebugPanel", ui.transform, -150f, 100f, false).transform;
        gm.timerText = Text("Timer", Go("Holder", debugPanel).transform);

        gm.hudManager = BuildHud(debugPanel);
        gm.cameraController.hud = gm.hudManager.gameObject;
        gm.mainMenuManager = BuildMainMenu();
        gm.popupController = BuildPopup();
        gm.screenTransitionController = BuildScreenTransition();

        gm.bonusManager = Add<BonusManager>("BonusManager");
        gm.musicPlayer = Add<MusicPlayer>("MusicPlayer");
        gm.musicPlayer.itemPickerForCds = Add<ItemPicker>("CdPicker", gm.musicPlayer.transform, active: false);
        gm.particleSystemBlack = Add<ParticleSystem>("ParticleSystemBlack");

        // screens the code expects inactive at boot: GameManager.Start checks them and InitGameManager opens the menu
        HomeRoomManager homeRoom = Add<HomeRoomManager>("HomeRoom", active: false);
        homeRoom.particleSystemDust = Add<ParticleSystem>("ParticleSystemDust", Go("Dust", homeRoom.transform).transform);
        homeRoom.entertainmentSystem = Go("EntertainmentSystem", homeRoom.transform, active: false);
        homeRoom.lofiSystem = Go("LofiSystem", homeRoom.transform, active: false);
        homeRoom.dirtyBonusesPicker = Add<ItemPicker>("DirtyBonusesPicker", homeRoom.transform);
        homeRoom.cleanBonusesPicker = Add<ItemPicker>("CleanBonusesPicker", homeRoom.transform);
        gm.homeRoomManager = homeRoom;

        gm.missionManager = Add<MissionManager>("MissionMap", active: false);
        gm.missionManager.toolTypesRequired = new List<ToolTypes.ToolType>
        {
            ToolTypes.ToolType.PowerWashingBaseTool, ToolTypes.ToolType.LeafBlowingTool, ToolTypes.ToolType.PowerWashingBaseTool,
            ToolTypes.ToolType.Pickaxe, ToolTypes.ToolType.Flamethrowers, ToolTypes.ToolType.PowerWashingBaseTool,
            ToolTypes.ToolType.PowerWashingBaseTool
        };
        gm.missionManager.buttonSprites = Blanks(2, 44, 22);

        gm.levelManager = Add<LevelManager>("Level", active: false);
        // As a child of the level, the garage is hidden whenever the level is inactive, whatever
        // its own active flag.
        gm.garageController = Add<GarageController>("Garage", gm.levelManager.transform, active: false);
        gm.shopManager = BuildShop();
        gm.cutSceneManager = Add<CutSceneManager>("CutScenes", active: false);
        BuildLevel(gm);
        // BuildTools reads gm.levelManager and gm.hudManager, so it must come after both are
        // assigned above.
        BuildTools(gm);
        BuildLevels(gm);
        BuildLeaves(gm);
        BuildGarage(gm);
        BuildLevelProps(gm);
        BuildLevelScenery(gm);
        BuildMissionMap(gm);
        BuildHomeRoom(gm);
        BuildBonuses(gm);

        BuildEntertainment(gm);
        BuildExtras(gm);
        // Runs after every builder, once all the references they set are in place.
        FillBlankReferences();

        EngineLoop.EndSceneLoad();
    }

    static void BuildCursor(GameManager gm)
    {
        CursorController cursorController = Add<CursorController>("Cursor");
        cursorController.gamepadCursorSpeed = 150f;
        CursorView cursorView = cursorController.gameObject.AddComponent<CursorView>();
        Share(cursorView);
        // The renderer starts with no sprite and gets the default one below; the point and take
        // sprites are separate 9x9 blanks.
        cursorView.cursorSpriteRenderer = Sr("CursorSprite", cursorController.transform, null);
        cursorView.cursorAimGo = Sr("Aim", cursorController.transform, Blank(9, 9)).gameObject;
        cursorView.defaultSprite = Blank(9, 9);
        cursorView.pointSprite = Blank(9, 9);
        cursorView.takeSprite = Blank(9, 9);
        cursorView.cursorSpriteRenderer.sprite = cursorView.defaultSprite;
        cursorController.cursorView = cursorView;
        gm.cursorController = cursorController;
        gm.cursor = cursorController.gameObject;
    }

    // A previous scene of the same process left its singletons and flags in the game's statics: put back the values
    // they had when the process started.
    static void ResetGameStatics()
    {
        // Every call after the first only writes the snapshot back and returns.
        if (gameStaticsAtStart != null)
        {
            foreach ((FieldInfo field, object value) in gameStaticsAtStart)
            {
                field.SetValue(null, value);
            }

            return;
        }

        gameStaticsAtStart = new List<(FieldInfo, object)>();
        // Reading a static field runs its type's static initializer, so the snapshot holds values
        // after the initializers and before any scene is built.
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            // Skipped are SceneBuilder itself, whose caches and snapshot must survive a reset,
            // open generic types, whose static fields cannot be read, and compiler-generated
            // helper types.
            if (type == typeof(SceneBuilder) || type.ContainsGenericParameters || type.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
            {
                continue;
            }

            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants cannot be set, and readonly fields are left as they are.
                if (field.IsInitOnly || field.IsLiteral)
                {
                    continue;
                }

                object value = field.GetValue(null);
                // Only null, string and value-type values are recorded. A field that already holds
                // another object at start is never reset, so that object and its contents carry
                // over to the next Build, while a field that was null goes back to null.
                if (value == null || value is string || field.FieldType.IsValueType)
                {
                    gameStaticsAtStart.Add((field, value));
                }
            }
        }
    }
}
