/*
 * Runs the game's top-level flow. Awake copies inspector references into static fields and RG.gm,
 * and Start hides the scene objects and subscribes to the level-beaten event. Update does nothing
 * until RG.data reports initialized, then calls InitGameManager once. After that it ticks the play
 * timer and routes the Menu button and the M key. Every scene change goes through GoToScene, which
 * disables all scene objects, enables the requested one and invokes onSceneUpdateAction with the
 * previous scene; goToSceneWithTransition wraps that change in a cover and uncover fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// SetGameVersion reads this to choose the version label prefix, and InitGameManager uses it
    /// for Demo, OfflineEvent and MainSkuDemo to replace the base level order.
    /// </summary>
    public enum GameBuildType
    {
        Steam,
        Demo,
        OfflineEvent,
        TestNoSteam,
        DevDebugOnScreen,
        MainSkuDemo
    }

    public GameBuildType GAME_BUILD_TYPE;
    public bool USE_MAIN_SKU_DOR_DEMO;
    /// <summary>
    /// Starts true, and InitGameManager sets it to true again for OfflineEvent builds whatever the
    /// inspector holds.
    /// </summary>
    public bool IS_SAVES_DISABLED = true;
    public bool DO_FORCE_NEW_GAME = true;
    public bool DEBUG_IS_ENABLED_FROM_START;
    /// <summary>
    /// InitGameManager writes this into the first slot of levelOrderBase unless it is
    /// NoneCurrentBranchIsBeaten or FridgeLevel1.
    /// </summary>
    public LevelType FIRST_LEVEL;

    /// <summary>
    /// Assigned in Awake, so with more than one GameManager in the scene the last one to wake is
    /// kept.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Update copies this into isPopupOpenedDebug every frame so the serialized mirror shows it in
    /// the inspector.
    /// </summary>
    public static bool isPopupOpened;
    /// <summary>
    /// While true, Update ignores the Menu button, so OnEscape cannot run.
    /// </summary>
    public static bool isTransactionBlock;

    public static BonusManager bm;
    public static HomeRoomManager hrManager;
    public static LevelManager lm;

    public static float playerToCursorDistance;

    public static Vector3 aimPosition;
    public static Vector2 playerToAimDir;
    public static bool isMouseDistanceLonger;

    public static BonusTypes bts;
    public static HudManager hud;
    public static BalanceParameters balance;
    public static CharacterController character;
    public static SpriteCollections spriteCollections;
    public static CameraController camera;

    /// <summary>
    /// GoToScene invokes this with the scene being left, not the new one; InitGameManager invokes
    /// it once with MainMenu.
    /// </summary>
    public Action<GameScene> onSceneUpdateAction;

    [SerializeField, ReadOnly]
    bool isPopupOpenedDebug;

    public Camera mainSfCamera;
    public BonusTypes bonusTypes;
    public LevelTypes levelTypes;

    public GameObject cursor;

    public LevelManager levelManager;

    public GameScene currentGameScene;

    /// <summary>
    /// Reset in Start and advanced only after initialization, so it counts seconds since
    /// InitGameManager ran.
    /// </summary>
    public float timerAllTime;

    public HomeRoomManager homeRoomManager;
    public MissionManager missionManager;
    public ShopManager shopManager;
    public HudManager hudManager;
    public BalanceParameters balanceParameters;
    public ParticleSystem particleSystemBlack;
    public ScreenTransitionController screenTransitionController;

    public TextMeshProUGUI timerText;

    public TextMeshProUGUI gameVersion;

    public CameraController cameraController;
    public GarageController garageController;
    public MusicPlayer musicPlayer;
    public PopupController popupController;
    public CutSceneManager cutSceneManager;
    public MainMenuManager mainMenuManager;
    public BonusManager bonusManager;
    public CursorController cursorController;

    public ItemToCleanData qrLevelItem;
    public List<ItemToCleanData> allItemsToCleanData;

    public LocalizeHelper localizeHelper;

    /// <summary>
    /// Resolves the level to play by one of two sources: the mission map's selected branch and
    /// index, or, when nothing is selected, the saved opened index of the saved current branch.
    /// </summary>
    public LevelType currentLevelType
    {
        get
        {
            List<List<LevelType>> allLevelTypes = levelTypes.GetAllLevelTypes();

            // (-1, -1) is the "no selection" value; the Vector2Int converts implicitly to Vector2
            // for this comparison.
            if (selectedBranchAndIndex != new Vector2(-1, -1))
            {
                try
                {
                    // x picks the branch list and y the level within it.
                    return allLevelTypes[selectedBranchAndIndex.x][selectedBranchAndIndex.y];
                }
                catch (Exception ex)
                {
                    Debug.Log("selectedBranchAndIndex " + selectedBranchAndIndex);
                    Console.WriteLine(ex);
                    // Logs the bad pair and rethrows, so an out-of-range selection still reaches
                    // the caller.
                    throw;
                }
            }
            else
            {
                Debug.LogWarning("selectedBranchAndIndex == -1 -1");

                // Example: if the branch holds 5 levels and its opened index is 5, every level has
                // been passed, so the sentinel NoneCurrentBranchIsBeaten is returned instead of
                // indexing past the end.
                if (allLevelTypes[RG.data.css.currentLevelBranch].Count <= RG.data.css.openedLevelIndexes[RG.data.css.currentLevelBranch])
                {
                    Debug.LogWarning("current branch is beaten. branch " + RG.data.css.currentLevelBranch + " level index " + RG.data.css.openedLevelIndexes[RG.data.css.currentLevelBranch]);
                    return LevelType.NoneCurrentBranchIsBeaten;
                }

                return allLevelTypes[RG.data.css.currentLevelBranch][RG.data.css.openedLevelIndexes[RG.data.css.currentLevelBranch]];
            }
        }
    }

    public Vector2Int selectedBranchAndIndex { get { return missionManager.selectedMissionBranchAndIndex; } }

    /// <summary>
    /// Keeps values serialized under the old field name when scenes and prefabs load.
    /// </summary>
    [FormerlySerializedAs("ALL_LEVEL_BRANCHES_AVAILABLE")]
    public bool allLevelBranchesAreAvailable;

    /// <summary>
    /// Publishes the static shortcuts before any Start runs; hrManager is the exception and is set
    /// in Start.
    /// </summary>
    private void Awake()
    {
        instance = this;

        bts = bonusTypes;
        hud = hudManager;
        balance = balanceParameters;

        camera = cameraController;
        lm = levelManager;
        bm = bonusManager;

        RG.gm = this;

        // Loads every ItemToCleanData asset under the Resources folder "ItemsToCleanData" into a
        // list.
        allItemsToCleanData = Resources.LoadAll<ItemToCleanData>("ItemsToCleanData").ToList();
        spriteCollections = FindAnyObjectByType<SpriteCollections>();

        // Shows the version label at startup; GoToScene later hides it everywhere except the main
        // menu.
        SetGameVersion(false);
    }

    /// <summary>
    /// With isHidden true, the label is cleared. Otherwise the prefix depends on the build type:
    /// Steam, DevDebugOnScreen and MainSkuDemo show the bare version.
    /// </summary>
    public void SetGameVersion(bool isHidden)
    {
        if (isHidden)
        {
            gameVersion.text = "";
            return;
        }

        if (GAME_BUILD_TYPE == GameBuildType.OfflineEvent)
        {
            gameVersion.text = "event build " + Application.version;
        }
        else if (GAME_BUILD_TYPE == GameBuildType.Demo)
        {
            gameVersion.text = "demo " + Application.version;
        }
        else if (GAME_BUILD_TYPE == GameBuildType.TestNoSteam)
        {
            gameVersion.text = "dev " + Application.version;
        }
        else
        {
            gameVersion.text = Application.version;
        }
    }

    bool isGameManagerInitialized;

    /// <summary>
    /// The warnings flag objects left active in the scene, and the SetActive calls below force most
    /// of them off anyway. The HUD and popup are only warned about here, and InitGameManager turns
    /// them on later.
    /// </summary>
    void Start()
    {
        timerAllTime = 0;

        hrManager = homeRoomManager;

        if (mainMenuManager.gameObject.activeSelf)
        {
            Debug.LogWarning("main Menu should not be active");
        }

        if (hrManager.gameObject.activeSelf)
        {
            Debug.LogWarning("home room should not be active");
        }

        if (hrManager.entertainmentSystem.activeSelf)
        {
            Debug.LogWarning("entertainment System should not be active");
        }

        if (hrManager.lofiSystem.activeSelf)
        {
            Debug.LogWarning("stereo lofi System should not be active");
        }

        if (missionManager.gameObject.activeSelf)
        {
            Debug.LogWarning("mission map should not be active");
        }

        if (hudManager.gameObject.activeSelf)
        {
            Debug.LogWarning("HUD should not be active");
        }

        if (shopManager.gameObject.activeSelf)
        {
            Debug.LogWarning("shop should not be active");
        }

        if (popupController.gameObject.activeSelf)
        {
            Debug.LogWarning("popup should not be active");
        }

        if (popupController.contentToDisplay.activeSelf)
        {
            Debug.LogWarning("popup contentToDisplay should not be active");
        }

        mainMenuManager.gameObject.SetActive(false);
        hrManager.gameObject.SetActive(false);
        levelManager.gameObject.SetActive(false);
        missionManager.gameObject.SetActive(false);
        shopManager.gameObject.SetActive(false);
        cutSceneManager.gameObject.SetActive(false);

        particleSystemBlack.Stop();
        hrManager.particleSystemDust.Stop();

        // InitGameManager never resubscribes, so OnLevelIsBeatenHandler is registered once per
        // GameManager.
        lm.onLevelIsBeatenBeforeIncreasing += OnLevelIsBeatenHandler;
    }

    /// <summary>
    /// Pausing only applies during gameplay, and the menu opens after a short delay rather than at
    /// once.
    /// </summary>
    public void PauseGame()
    {
        if (currentGameScene == GameScene.LevelGameplayScene)
        {
            StartCoroutine(pauseAfterWhile());
        }
    }

    IEnumerator pauseAfterWhile()
    {
        yield return new WaitForSeconds(.1f);

        // Checked after the delay so a menu opened in the meantime is not opened a second time.
        if (!levelManager.isMenuOpened)
        {
            levelManager.OpenLevelMenu();
        }
    }

    /// <summary>
    /// Runs once, from Update, after the data side reports ready. It adjusts the level orders for
    /// the build type, then enables the popup, bonus, main menu and HUD in that order and starts
    /// hub music.
    /// </summary>
    private void InitGameManager()
    {
        // Example: FIRST_LEVEL = Coffee makes Coffee the first base level; the two excluded values
        // leave the list untouched.
        if (FIRST_LEVEL != LevelType.NoneCurrentBranchIsBeaten && FIRST_LEVEL != LevelType.FridgeLevel1)
        {
            levelTypes.levelOrderBase[0] = FIRST_LEVEL;
        }

        cameraController.CameraInit();

        // hack for demo: remove some levels from default game flow
        if (GAME_BUILD_TYPE == GameBuildType.Demo || GAME_BUILD_TYPE == GameBuildType.OfflineEvent || GAME_BUILD_TYPE == GameBuildType.MainSkuDemo)
        {
            levelTypes.levelOrderLeafBlower.Remove(LevelType.Table2);
            levelTypes.levelOrderLeafBlower.Remove(LevelType.Floor);

            // A new list replaces the old one, so in these builds any FIRST_LEVEL override made
            // above is discarded.
            levelTypes.levelOrderBase = new List<LevelType>();
            levelTypes.levelOrderBase.Add(LevelType.FridgeLevel1);
            levelTypes.levelOrderBase.Add(LevelType.FridgeLevel2);
            levelTypes.levelOrderBase.Add(LevelType.FridgeFreezer);
            levelTypes.levelOrderBase.Add(LevelType.GarageClean);
            levelTypes.levelOrderBase.Add(LevelType.FridgeDoorBottom);
            levelTypes.levelOrderBase.Add(LevelType.Coffee);
            levelTypes.levelOrderBase.Add(LevelType.FridgeLevel3ForFly);
            levelTypes.levelOrderBase.Add(LevelType.KitchenSink);

            levelTypes.levelOrderBase.Add(LevelType.DemoWishlist);
        }

        if (GAME_BUILD_TYPE == GameBuildType.OfflineEvent)
        {

            // Builds an extra item from qrLevelItem with fixed placement and growth values and
            // appends it to the DemoWishlist level's items.
            LevelItemModel qrCodeItem = new LevelItemModel();
            qrCodeItem.itemToCleanData = qrLevelItem;
            qrCodeItem.position = new Vector2(83f, -34f);
            qrCodeItem.growSpeed = 0.05f;
            qrCodeItem.lerpSpray = 0.05f;
            qrCodeItem.shrink = 1.2f;
            qrCodeItem.radiusMult = 1f;
            // Requires levels to contain an entry whose levelType is DemoWishlist, since Find's
            // result is dereferenced directly.
            levelTypes.levels.Find(l => l.levelType == LevelType.DemoWishlist).itemsOnLevel.Add(qrCodeItem); // add qr code on last level

            IS_SAVES_DISABLED = true;
        }

        popupController.gameObject.SetActive(true);

        bm.gameObject.SetActive(true);
        // The bonus object is activated before SetOrResetBonuses is called on it.
        bm.SetOrResetBonuses();

        musicPlayer.PlayLevelAmbience(MusicTrackTypes.MusicTrackType.MusicHub);

        mainMenuManager.gameObject.SetActive(true);
        // Subscribers are told about MainMenu here because GoToScene is not used for this first
        // scene.
        onSceneUpdateAction?.Invoke(GameScene.MainMenu);

        hudManager.gameObject.SetActive(true);
        hudManager.UpdateHudInfo();
        // The HUD is activated and refreshed before it receives the MainMenu scene update.
        hudManager.OnSceneUpdateHandler(GameScene.MainMenu);

        RG.achievements.CheckAllAchievements();

        // From here on Update takes its normal path instead of polling for data readiness.
        isGameManagerInitialized = true;
    }

    /// <summary>
    /// Before initialization this only polls RG.data, checking for null first, and returns without
    /// touching the timer or input.
    /// </summary>
    private void Update()
    {
        if (!isGameManagerInitialized)
        {
            if (RG.data != null)
            {
                if (RG.data.isDataManagerInitialized)
                {
                    InitGameManager();
                }
            }

            return;
        }


        isPopupOpenedDebug = isPopupOpened;

        timerAllTime += Time.deltaTime;
        // Minutes and seconds are floored and not zero-padded. Example: 125.7 s gives "2:5".
        timerText.text = Mathf.Floor(timerAllTime / 60).ToString() + ":" + Mathf.Floor(timerAllTime % 60).ToString();

        if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Menu))
        {
            if (!isTransactionBlock)
            {
                OnEscape();
            }
        }

        // M toggles music. Muting stores the current volume. Unmuting restores it, and uses 1 if
        // the stored value is 0, so a first unmute is audible.
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (RG.data.settingsMusic == 0)
            {
                if (previouslySavedMusicVolume == 0) previouslySavedMusicVolume = 1;

                RG.data.settingsMusic = previouslySavedMusicVolume;
                RG.sound.PlayCurrentMusic();
            }
            else
            {
                previouslySavedMusicVolume = RG.data.settingsMusic;
                RG.data.settingsMusic = 0;
                RG.sound.StopCurrentMusic();
            }
        }
    }

    /// <summary>
    /// Holds the music volume saved by the last M-key mute; 0 until the first mute.
    /// </summary>
    float previouslySavedMusicVolume;

    /// <summary>
    /// The delegate runs while the screen is covered, just before GoToScene switches to the main
    /// menu.
    /// </summary>
    public void GoToMainMenu()
    {
        StartCoroutine(goToSceneWithTransition(GameScene.MainMenu, screenTransitionController.homeRoomColor, screenTransitionController.mainMenuScreenColor, delegate
        {
            RG.gm.cameraController.StartChromaticAberration(false);
            hrManager.CloseMenu(true);
        }));
    }

    /// <summary>
    /// currentGameScene is updated first, then every scene object is switched off, so exactly the
    /// requested one ends up active. The previous scene is kept for the callback at the end.
    /// </summary>
    public void GoToScene(GameScene gameScene)
    {
        GameScene pastGameScene = currentGameScene;
        currentGameScene = gameScene;

        hrManager.gameObject.SetActive(false);
        hudManager.wheelOfTools.gameObject.SetActive(false);
        missionManager.gameObject.SetActive(false);
        levelManager.gameObject.SetActive(false);
        shopManager.gameObject.SetActive(false);
        mainMenuManager.gameObject.gameObject.SetActive(false);
        cutSceneManager.gameObject.SetActive(false);

        hudManager.HideTips();

        // The version label is visible only on the main menu.
        SetGameVersion(gameScene != GameScene.MainMenu);

        switch (gameScene)
        {
            case GameScene.LevelGameplayScene:
                {
                    levelManager.gameObject.SetActive(true);

                    // A fresh level is started when none is loaded; otherwise the paused level is
                    // resumed.
                    if (LevelManager.levelIsNotLoaded)
                    {
                        levelManager.StartNewLevel();
                    }
                    else
                    {
                        levelManager.ReturnFromMenu();
                    }

                    break;
                }
            case GameScene.TheHomeRoomScene:
                {
                    hrManager.gameObject.SetActive(true);
                    hrManager.OnHomeRoomEntering();
                    break;
                }
            case GameScene.MissionMap:
                {
                    // Unlike the home room case, OnOpen runs before the object is activated.
                    missionManager.OnOpen();
                    missionManager.gameObject.SetActive(true);
                    break;
                }
            case GameScene.Shop:
                {
                    shopManager.OnOpenShopManager();
                    shopManager.gameObject.SetActive(true);
                    break;
                }
            case GameScene.MainMenu:
                {
                    mainMenuManager.gameObject.SetActive(true);
                    break;
                }
            case GameScene.CutScenes:
                {
                    cutSceneManager.gameObject.SetActive(true);
                    // Uses the type stored by RunCutScene, so calling GoToScene(CutScenes)
                    // directly replays whatever was stored last.
                    cutSceneManager.StartCutScene(cutSceneTypeToRun);
                    break;
                }
        }

        // Passes the scene that was left, not gameScene.
        onSceneUpdateAction?.Invoke(pastGameScene);
    }

    CutSceneType cutSceneTypeToRun;

    public void RunCutScene(CutSceneType cutSceneType)
    {
        cutSceneTypeToRun = cutSceneType;
        // Covers with the main menu color, uncovers from black, and has no callback work.
        StartCoroutine(goToSceneWithTransition(GameScene.CutScenes, screenTransitionController.mainMenuScreenColor, Color.black, delegate { }));
    }

    /// <summary>
    /// Covers the screen, waits, runs the callback, switches the scene, then uncovers. A magenta
    /// cover shortens the first wait to 0.1 s instead of 1.3 s, so a normal change takes 1.3 s
    /// covered plus 0.8 s uncovering.
    /// </summary>
    public IEnumerator goToSceneWithTransition(GameScene gameScene, Color coverColor, Color uncoverColor, Action customFunctionBeforeSceneLoading)
    {
        screenTransitionController.RunTransition(true, coverColor, true);
        yield return new WaitForSeconds(coverColor == Color.magenta ? .1f : 1.3f);

        customFunctionBeforeSceneLoading?.Invoke();

        GoToScene(gameScene);
        screenTransitionController.RunTransition(false, uncoverColor, false);
        yield return new WaitForSeconds(0.8f);
    }

    public void DisplayCredits()
    {
        Debug.Log("DisplayCredits");

        // Opens the popup with the localized credits title and empty text, then fills it with
        // SetCredits.
        popupController.DisplayPopup(RG.Trns("button.credits"), "");
        popupController.SetCredits();
    }

    public enum GameScene
    {
        MainMenu,
        TheHomeRoomScene,
        LevelGameplayScene,
        MissionMap,
        Shop,
        Ending,
        CutScenes
    }

    /// <summary>
    /// Returns true when the branch still has unplayed levels. Unless doNotCheckToolAvailable is
    /// set, the branch's required tool must also be available. Example: a branch of 4 levels with
    /// opened index 3 gives true; index 4 gives false.
    /// </summary>
    public bool IsBranchHaveLevels(int branchId, bool doNotCheckToolAvailable = false)
    {
        // Evaluated even when the check is skipped, so toolTypesRequired needs an entry for
        // branchId.
        bool isToolTypeAvailable = ToolTypes.IsToolTypeAvailable(RG.gm.missionManager.toolTypesRequired[branchId]);

        if (!doNotCheckToolAvailable)
        {
            if (!isToolTypeAvailable)
            {
                return false;
            }
        }

        return RG.data.css.openedLevelIndexes[branchId] < levelTypes.GetAllLevelTypes()[branchId].Count;
    }

    /// <summary>
    /// Counts beaten levels other than Garage and IntroDoor. Past six beaten levels, every even
    /// count moves one random pack from the garage backlog into the saved available packs until the
    /// backlog is empty. Example: counts 8, 10 and 12 each unlock a pack, while 7 and 9 do not.
    /// </summary>
    void OnLevelIsBeatenHandler()
    {
        if (currentLevelType != LevelType.Garage && currentLevelType != LevelType.IntroDoor)
        {
            RG.data.css.countOfBeatenLevels += 1;
            if (RG.data.css.countOfBeatenLevels > 6 && garageController.garagePacksInBackLog.Count > 0)
            {
                if (RG.data.css.countOfBeatenLevels % 2 == 0)
                {
                    // The int overload of Random.Range excludes its maximum, so the index stays
                    // inside the backlog.
                    int packIndex = UnityEngine.Random.Range(0, garageController.garagePacksInBackLog.Count);
                    RG.data.css.availableGaragePacks.Add(garageController.garagePacksInBackLog[packIndex]);
                    Debug.Log("new garage toy pack available " + garageController.garagePacksInBackLog[packIndex]);
                    // Removed after being copied, so the same pack cannot be granted twice.
                    garageController.garagePacksInBackLog.RemoveAt(packIndex);
                }
            }
        }

        if (currentLevelType == LevelType.IntroDoor)
        {
            Debug.Log("isFirstTutorialFinished = true");
            RG.data.css.isFirstTutorialFinished = true;
        }
    }

    /// <summary>
    /// Each scene handles escape itself; MainMenu, Ending and CutScenes have no case and ignore it.
    /// </summary>
    void OnEscape()
    {
        switch (currentGameScene)
        {
            case GameScene.TheHomeRoomScene:
                {
                    if (hrManager.homeRoomMenuButtons.activeSelf)
                    {
                        hrManager.CloseMenu();
                    }
                    else
                    {
                        hrManager.OpenMenu();
                    }

                    break;
                }
            case GameScene.LevelGameplayScene:
                {
                    lm.OnEscape();
                    break;
                }
            case GameScene.MissionMap:
                {
                    RG.gm.missionManager.OnEscape();
                    break;
                }
            case GameScene.Shop:
                {
                    shopManager.OnClickEscape();
                    break;
                }
        }
    }

    /// <summary>
    /// Can be run from the component's context menu in the inspector.
    /// </summary>
    [ContextMenu("DebugSaveDataFromFile")]
    public void DebugSaveDataFromFile()
    {
        RG.data.DebugSaveDataFromFile();
    }

    [ContextMenu("DebugCurrentSaveData")]
    public void DebugCurrentSaveData()
    {
        RG.data.DebugCurrentSaveData();
    }

    /// <summary>
    /// Builds a display label: the 1-based index, a branch letter, a space and the localized level
    /// name. Branch 2 always returns the localized garage name, whatever the index. Example: branch
    /// 0, index 1, level FridgeLevel2 gives "2 " followed by the translation of
    /// "level.fridgelevel2.name".
    /// </summary>
    public static string GetLevelName(int branchId, int levelIndex)
    {
        List<List<LevelType>> allLevelTypes = RG.gm.levelTypes.GetAllLevelTypes();

        // Branch 0 and any id above 6 get no letter; the branch 2 arm is never reached because of
        // the early return below.
        string branchCompliment = branchId switch
        {
            0 => "",
            1 => "a",
            2 => RG.Trns("level.garage"),
            3 => "b",
            4 => "c",
            5 => "d",
            6 => "e",
            _ => ""
        };

        if (branchId == 2)
        {
            return RG.Trns("level.garage");
        }

        // Throws if branchId or levelIndex lies outside the level lists.
        return (levelIndex + 1) + branchCompliment + " " + RG.Trns("level." + allLevelTypes[branchId][levelIndex].ToString().ToLower() + ".name");
    }

}
