/*
 * Runs one cleaning level as a Unity component. StartNewLevel shows only the chosen level's room
 * objects and spawns its items to clean. It also copies the level's mini bonuses so they can be
 * put back the next time a level starts. Update then runs a per-frame state machine on
 * currentLevelStatusType (None, HoverBonusMini, HoverPicker, RoomWashing, BonusMode, ToolWheel),
 * which sends input to tool switching, spraying, bonus pickup and bonus washing. Each frame it
 * also publishes the aim point and cursor distance through GameManager statics and refreshes the
 * hovered item and HUD. When every item is cleaned and the leaf and bag checks pass, LevelIsBeaten
 * records progress and rewards. OnEscape then shows the level stats or returns to the home room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;
using UnityEngine.Serialization;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Update invokes sprayUpdates every frame while the status is RoomWashing. StartSpray invokes
    /// sprayOnStart once per pass, after the spray controller and HUD have been told a spray began.
    /// </summary>
    public System.Action sprayUpdates = null;
    public System.Action sprayOnStart = null;

    /// <summary>
    /// Raised as the last step of StartNewLevel, after items, bonuses, leaves and spray state have
    /// been reset.
    /// </summary>
    public System.Action onLevelStartAction = null;

    /// <summary>
    /// Raised by the currentLevelStatusType setter with the new value, only when the value actually
    /// changes.
    /// </summary>
    public System.Action<LevelStatusType> onLevelStatusChange = null;
    /// <summary>
    /// LevelIsBeaten raises the Before event ahead of any progress or reward change. It raises the
    /// After event once coins and fresh cash are credited, but before the second save. A Garage
    /// level stops before crediting rewards, so it never raises the After event.
    /// </summary>
    public System.Action onLevelIsBeatenBeforeIncreasing = null;
    public System.Action onLevelIsBeatenAfterIncreasing = null;
    /// <summary>
    /// Raised when the hovered item differs from the previous frame's, including changes to or from
    /// null.
    /// </summary>
    public System.Action onHoveredItemToCleanChange = null;
    public System.Action onOpenLevelMenu = null;
    /// <summary>
    /// These two events bracket the 0.01-second strike that StartSpray performs for the Pickaxe and
    /// Axe tools.
    /// </summary>
    public System.Action onAxeStart = null;
    public System.Action onAxeEnd = null;

    /// <summary>
    /// During BonusMode the parent of this particle system follows the aim point every frame. The
    /// system plays while isWashingBonus is true and stops when it turns false.
    /// </summary>
    public ParticleSystem splashesOnBonusPs = null;
    public CharacterController characterController = null;
    public CursorController cursorController = null;
    public ItemToCleanManager itemToCleanManager = null;
    /// <summary>
    /// Update reads this every frame while in BonusMode, and CancelBonusCleaningIfNeeded and
    /// moveBonusRemoveAndGet also use it. It needs to point at the bonus being washed whenever that
    /// mode is active.
    /// </summary>
    public BonusController selectedBonusController = null;

    /// <summary>
    /// Top-left label. It shows the hovered item's translated name, "Item" in bonus mode, or
    /// nothing once the level is beaten or 0.2 seconds after the hover ends.
    /// </summary>
    public TextMeshProUGUI text = null;
    /// <summary>
    /// Update locks this picker during RoomWashing, BonusMode and ToolWheel, and also after the
    /// level is beaten unless the level is the Garage.
    /// </summary>
    public ItemPicker dirtyBonusesPicker = null;
    public GameObject bonusForPickerPrefab = null;

    /// <summary>
    /// isSprayLocked blocks a new spray from the None state.
    /// </summary>
    public bool isSprayLocked = false;
    /// <summary>
    /// Frame countdown that also blocks new sprays. CloseLevelMenu sets it to 3, and LateUpdate
    /// lowers it by one per frame down to 0, so a press in the frames right after the menu closes
    /// starts no spray.
    /// </summary>
    public int isSprayLockedForTheUpdates = 0;

    /// <summary>
    /// Items spawned for the current level. StartNewLevel destroys and respawns them, and Update
    /// scans them every frame. An empty list counts as fully cleaned, because the cleaned count 0
    /// equals the list count 0.
    /// </summary>
    public List<ItemToClean> itemsToClean = null;

    //Clean
    public bool isBeaten = false;

    /// <summary>
    /// UpdateTool changes this and uses it to skip calls that would not change the tool.
    /// GetLineLengthMax uses it as the index into the upgrade table, while the base line length and
    /// the scroll cycling read ToolTypes.tool.
    /// </summary>
    public ToolTypes.ToolType currentToolType = ToolTypes.ToolType.PowerWashingBaseTool;
    public SprayController sprayController = null;

    #region TEST
    //testing
    public float currentDirtyValue = 1;
    /// <summary>
    /// Holds the last mold pixel under the cursor whose alpha was above 0.25. Start resets it to
    /// black.
    /// </summary>
    public Color colorPicker;
    /// <summary>
    /// Values serialized under the name moldDiff load into this field. Each frame it takes the
    /// hovered item's shader moldDiff, or 0 when there is no hovered item or it has no mold sprite.
    /// </summary>
    [FormerlySerializedAs("moldDiff")]
    public float moldDiffFromSelectedItemToClean = 0;
    //shake
    public float shakeRadius = 10;
    /// <summary>
    /// These two values drive the hard-tool shake offset: x = sin(t*speed)*radius and y =
    /// cos(t*speed*1.3)*radius. With radius 10 the aim point moves at most 10 units on each axis.
    /// </summary>
    public float shakeSpeed = 22;
    #endregion

    public LeafManager leafManager = null;
    public bool hasCrumbs = false;

    public LevelType currentLevelType;

    /// <summary>
    /// Serialized backing field for currentLevelStatusType, so the current state shows in the
    /// inspector. Code should write through the property so listeners are notified.
    /// </summary>
    [SerializeField] private LevelStatusType _currentLevelStatusType = LevelStatusType.None;

    public LevelStatusType currentLevelStatusType
    {
        get => _currentLevelStatusType;
        set
        {
            // This early return makes repeated assignments of the same state silent. Listeners
            // only ever see transitions.
            if (_currentLevelStatusType == value)
                return;

            _currentLevelStatusType = value;
            onLevelStatusChange?.Invoke(_currentLevelStatusType);
        }
    }

    public GameObject levelMenuButtons = null;
    public ButtonManager levelMenuButtonManager = null;
    public ButtonController wishlistButtonOnLevelMenu = null;
    /// <summary>
    /// True exactly while the level menu root is active. Update, the press handlers and the level
    /// timer all check it before acting.
    /// </summary>
    public bool isMenuOpened => levelMenuButtons.activeSelf;
    public bool debugShowWinPopup = false;
    /// <summary>
    /// Static flag. StartNewLevel clears it. ResetLevelManager sets it again, and so does
    /// LevelIsBeaten for any level other than the Garage.
    /// </summary>
    public static bool levelIsNotLoaded = true;

    public ItemToClean hoveredItemToClean = null;
    /// <summary>
    /// Hovered items whose sprite pixel under the cursor has alpha above 0.01. The list is only
    /// rebuilt on frames where at least one unclean item is under the cursor.
    /// </summary>
    public List<ItemToClean> hoveredColoredItems;

    /// <summary>
    /// Seconds since isBeaten became true. The demo-style win popup waits until this is above 1.
    /// </summary>
    private float isBeatenTimer = 0f;

    /// <summary>
    /// isWashingBonus tells whether the bonus currently in BonusMode is being washed. It is flipped
    /// on each press in toggle mode and held with the button otherwise.
    /// </summary>
    public bool isWashingBonus = false;
    /// <summary>
    /// isWashingMainMode records whether the current spray began on an Action press; only then can
    /// the hard tool's shake apply.
    /// </summary>
    public bool isWashingMainMode = false;

    /// <summary>
    /// Refreshed in the None and HoverBonusMini states. A press while hovering destroys its object
    /// and adds its bonus type to the picker.
    /// </summary>
    private BonusMiniController selectedMiniBonus = null;

    public SpriteRenderer levelMenuButtonBackSr = null;

    /// <summary>
    /// Ensures the demo win popup opens at most once. StartNewLevel does not reset it.
    /// </summary>
    private bool isEndScreenDisplayed = false;

    public Vector3 testCursorPosition;
    public Vector3 testAimPosition;

    public Vector3 test;

    /// <summary>
    /// Reset each level from a Vector3, and the conversion to Vector2 drops z.
    /// </summary>
    public Vector2 wind;

    /// <summary>
    /// An Axe press in the None state resets axePower and sets isAxePowering. Releasing the button
    /// then clears the flag and starts the strike through StartSpray.
    /// </summary>
    public float axePower = 0;
    public bool isAxePowering = false;

    /// <summary>
    /// LevelIsBeaten sets toShowEnding in full builds once no listed branch has levels left.
    /// EndLevelAndGoToHomeRoom uses it up, setting isEndingWasDisplayed so the ending plays only
    /// once until ResetLevelManager clears both.
    /// </summary>
    public bool toShowEnding = false;
    public bool isEndingWasDisplayed = false;

    /// <summary>
    /// usedTools holds seven flags, one per tool slot, reset each level. When none are false at the
    /// end, the USE_ALL_TOOLS achievement is set. isOnlySecondary starts true except on
    /// MicrowaveRoof and grants SECONDARY_ONLY.
    /// </summary>
    public List<bool> usedTools;
    public bool isOnlySecondary;

    #region MOLD highlight
    /// <summary>
    /// Mold highlight. While the cooldown falls from 1 by 0.12 per second, which takes about 8.3
    /// seconds, the sprite alpha is (1 - cooldown) * 0.67; at cooldown 0.5 that gives 0.335. At 0
    /// the alpha becomes 1 and X can start a new highlight.
    /// </summary>
    public SpriteRenderer highlightMoldSr = null;
    [SerializeField] private float highlightMoldCooldown = 0f;
    /// <summary>
    /// Set to 1 when a highlight is triggered. It then falls by 0.5 per second, reaching 0 about
    /// two seconds later.
    /// </summary>
    public float highlightMoldValue = 1;
    #endregion

    #region dust in air
    /// <summary>
    /// The dust object is deactivated at every level start.
    /// </summary>
    public GameObject dustInAir = null;
    public ParticleSystem dustInAirPs = null;
    #endregion

    /// <summary>
    /// Grace period in seconds. The item name and dirt bar stay up for 0.2 seconds after the cursor
    /// leaves an item.
    /// </summary>
    private float hoveredItemDataExtraTimer = 0f;


    /// <summary>
    /// Filled by InitWaterTrailMaterials. StartSpray toggles shader keywords on these materials,
    /// and Update feeds them the triple-tool radius and angle while washing.
    /// </summary>
    [SerializeField] private List<Material> waterTrailMaterials = null;
    /// <summary>
    /// These four lists are parallel by index and built together in InitSavedBonuses: original
    /// bonus, hidden copy, item bound to the original, and the original's active state.
    /// StartNewLevel reads them to restore the bonuses of the previously loaded level.
    /// </summary>
    [SerializeField] private List<BonusMiniController> savedBonuses = null;
    [SerializeField] private List<GameObject> savedBonusesCopy = null;
    [SerializeField] private List<ItemToClean> savedItcWithBindedBonuses = null;
    [SerializeField] private List<bool> savedBonusActiveState = null;

    /// <summary>
    /// The last room object of the current level in level data order. It is null until
    /// StartNewLevel finds one, and the bonus, material and item scans all run under it.
    /// </summary>
    private GameObject levelObj = null;
    /// <summary>
    /// Seconds spent in the level while the menu is closed. It drives the stats time and the
    /// LEVEL1_IDLE check at 300 seconds.
    /// </summary>
    private float levelTimer = 0;

    /// <summary>
    /// Set while the stats popup slides in. During that time Update returns right after the mold
    /// highlight step, and OnEscape does nothing.
    /// </summary>
    private bool isAnimationBlock = false;

    /// <summary>
    /// Once the stats popup is shown this stays true until the next StartNewLevel, and OnEscape
    /// returns immediately while it is set.
    /// </summary>
    private bool isLevelBeatenPopupDisplayed = false;
    /// <summary>
    /// In toggle-to-clean mode this keeps an Axe or Pickaxe strike repeating. A press, tool change,
    /// tool wheel, menu or scene exit clears it, which stops the loop.
    /// </summary>
    private bool isAxeInContinueMode = false;

    #region ACHIEVEMENT
    /// <summary>
    /// Ensures the 300-second first-level achievement is sent from Update only once per level.
    /// </summary>
    bool isFirstLevelAchievementChecked = false;
    #endregion

    #region HUD
    /// <summary>
    /// Round-robin re-check of items after the level is beaten: one item every 0.1 seconds.
    /// StartNewLevel sets the timer to -10, so the first check comes about 10.1 seconds of beaten,
    /// unpaused time later.
    /// </summary>
    private float timerToCheckItems = 0f;
    private int indexToCheckItems = 0;

    #endregion
    /// <summary>
    /// Subscribes to scene changes and to the settings open/back events of the level menu, then
    /// selects the base tool.
    /// </summary>
    void Start()
    {
        GameManager.instance.onSceneUpdateAction += OnSceneUpdateHandler;

        currentToolType = ToolTypes.ToolType.PowerWashingBaseTool;
        colorPicker = Color.black;
        UpdateTool(ToolTypes.ToolType.PowerWashingBaseTool);

        levelMenuButtonManager.onSettingsOpen += OnSettingsOpen;
        levelMenuButtonManager.onSettingsBack += OnSettingsBack;
    }

    /// <summary>
    /// Loads the level chosen in GameManager. It resets per-level flags and timers, restores the
    /// previous level's bonus snapshot, activates only the current room objects, spawns items, and
    /// then starts the delayed material and bonus scans.
    /// </summary>
    public void StartNewLevel()
    {
        wind = new Vector3(0, 0, 0);

        // Seven flags, matching the seven tools reachable by keys 1 to 7.
        usedTools = new List<bool>() { false, false, false, false, false, false, false };
        isOnlySecondary = true;

        LevelManager.levelIsNotLoaded = false;
        isSprayLocked = false;
        isBeaten = false;

        isLevelBeatenPopupDisplayed = false;
        isAxeInContinueMode = false;

        isBeatenTimer = 0f;
        levelTimer = 0f;

        // Goes through the setter, so listeners hear about the reset only if the status was not
        // already None.
        currentLevelStatusType = LevelStatusType.None;

        isFirstLevelAchievementChecked = false;
        timerToCheckItems = -10f;


        // Destroys the previous level's items before new ones are spawned into a fresh list.
        RemoveItemsToClean();

        currentLevelType = GameManager.instance.currentLevelType;

        if (currentLevelType == LevelType.MicrowaveRoof)
        {
            isOnlySecondary = false;
        }
        UnityEngine.Debug.Log("StartNewLevel: " + currentLevelType);

        RG.gm.musicPlayer.PlayLevelAmbience(LevelTypes.GetMusicTypeForALevel(currentLevelType));

        // If a level was loaded before, its live mini bonuses may have been collected or moved.
        // They are destroyed, and the hidden copies are reactivated with the saved active state
        // and rebound to the item that held each original. The next load then shows those bonuses
        // as they first were.
        if (levelObj != null)
        {
            if (savedBonusesCopy != null && savedBonusesCopy.Count > 0)
            {
                savedBonuses.ForEach(sbos =>
                {
                    if (sbos != null && sbos.gameObject != null)
                    {
                        Destroy(sbos.gameObject);
                    }
                });

                for (int i = 0; i < savedBonusesCopy.Count; i++)
                {
                    savedBonusesCopy[i].SetActive(savedBonusActiveState[i]);
                    if (savedItcWithBindedBonuses[i] != null)
                    {   //item can be destroyed
                        savedItcWithBindedBonuses[i].bindedBonusMini = savedBonusesCopy[i].GetComponent<BonusMiniController>();
                        UnityEngine.Debug.Log("binding to bonus. item " + savedItcWithBindedBonuses[i].itemToCleanData.uniqueName + " " + savedItcWithBindedBonuses[i].name + ". bonus " + savedItcWithBindedBonuses[i].bindedBonusMini.bonusType + " " + savedItcWithBindedBonuses[i].bindedBonusMini.name);
                    }
                }
            }
        }

        levelObj = null;

        // Every level's room objects are toggled so only the current level's stay active. levelObj
        // ends up as the last matching object, and the player spawn and camera limits come from
        // that level's data.
        for (int i = 0; i < GameManager.instance.levelTypes.levels.Count; i++)
        {
            LevelModel level = GameManager.instance.levelTypes.levels[i];
            for (int j = 0; j < level.levelRoomsAndObjects.Count; j++)
            {
                GameObject lro = level.levelRoomsAndObjects[j];
                lro.SetActive(level.levelType == currentLevelType);

                if (level.levelType == currentLevelType)
                    levelObj = lro;
            }

            if (level.levelType == currentLevelType)
            {
                characterController.transform.position = level.playerInitPosition;
                GameManager.camera.minCamPosition = level.minCamPosition;
                GameManager.camera.maxCamPosition = level.maxCamPosition;

                // Stays null only when RemoveItemsToClean found no list to replace.
                if (itemsToClean == null)
                    itemsToClean = new List<ItemToClean>();

                for (int j = 0; j < level.itemsOnLevel.Count; j++)
                {
                    LevelItemModel itemOnLevel = level.itemsOnLevel[j];

                    AddItemToClean(itemOnLevel.itemToCleanData.uniqueName,
                                    itemOnLevel.position,
                                    itemOnLevel.growSpeed,
                                    itemOnLevel.lerpSpray,
                                    itemOnLevel.shrink,
                                    itemOnLevel.radiusMult);
                }
            }
        }

        // Fill runs on every item under levelObj before InitSavedBonuses copies the bonuses. Both
        // coroutines wait 0.01 seconds before scanning.
        if (levelObj != null)
        {
            StartCoroutine(InitWaterTrailMaterials());
            List<ItemToClean> itcsOnLevel = levelObj.GetComponentsInChildren<ItemToClean>().ToList();
            itcsOnLevel.ForEach(itcolo => itcolo.Fill());
            StartCoroutine(InitSavedBonuses(itcsOnLevel));
        }
        leafManager.OnStartNewLevel();
        // hasCrumbs is read after the leaf manager has set up the new level's leaves.
        hasCrumbs = leafManager.leafControllers.Count > 0;

        RG.gm.hudManager.arrowHintGo.SetActive(false);

        // Starting the cooldown at 1 fades the highlight sprite in over roughly 8.3 seconds, and X
        // cannot trigger a highlight during that time.
        highlightMoldCooldown = 1;
        highlightMoldValue = 0;

        ResetLevelStuff();

        characterController.RemoveGarbageBag();

        dustInAir.SetActive(false);

        onLevelStartAction?.Invoke();
    }

    void Update()
    {
        // After a win, X or Space calls OnEscape(true). That only ends the level and never opens
        // the menu.
        if (isBeaten)
        {
            if (RG.input.GetButtonDown(RgInputManager.GameButtonType.X) || Input.GetKeyDown(KeyCode.Space))
            {
                if (!isMenuOpened)
                {
                    OnEscape(true);
                }
            }
        }

        #region MENU BUTTONS POSITION UPDATE
        // Keeps the menu centred on the camera in x and y, with z set to 0.
        if (levelMenuButtons.gameObject.activeSelf)
        {
            Vector3 camPosition = RG.gm.cameraController.transform.position;
            levelMenuButtons.transform.position = new Vector3(camPosition.x, camPosition.y);
        }
        #endregion

        // After the win, items are re-measured one at a time. With 20 items, each one is refreshed
        // every 2 seconds.
        if (itemsToClean.Count > 0 && isBeaten && !isMenuOpened && !GameManager.isPopupOpened)
        {
            switch (currentLevelStatusType)
            {
                case LevelStatusType.None:
                case LevelStatusType.RoomWashing:

                    timerToCheckItems += Time.deltaTime;
                    if (timerToCheckItems > 0.1f)
                    {
                        indexToCheckItems++;
                        if (indexToCheckItems >= itemsToClean.Count)
                            indexToCheckItems = 0;

                        timerToCheckItems = 0;
                        if (itemsToClean[indexToCheckItems] && !itemsToClean[indexToCheckItems].isCleaned)
                        {
                            itemsToClean[indexToCheckItems].UpdateAndGetDirtyPercentage(); //0.1sec
                        }



                    }
                    break;
            }
        }

        // Mold highlight runs only while no menu or popup is open. X starts a new highlight only
        // when the cooldown has ended and the level is not beaten.
        if (!isMenuOpened && !GameManager.isPopupOpened)
        {
            if (highlightMoldCooldown <= 0)
            {
                if (!isBeaten)
                {
                    if (RG.input.GetButtonDown(RgInputManager.GameButtonType.X))
                    {
                        highlightMoldCooldown = 1;
                        highlightMoldValue = 1;
                        RG.sound.PlaySound(SoundTypes.SoundType.HighlightMold);
                    }
                }


                highlightMoldSr.color = new Color(1, 1, 1, 1);
            }
            else
            {
                highlightMoldCooldown -= Time.deltaTime * 0.12f;
                highlightMoldSr.color = new Color(1, 1, 1, (1 - highlightMoldCooldown) * 0.67f);
            }

            if (highlightMoldValue > 0)
                highlightMoldValue -= Time.deltaTime * 0.5f;
        }

        // Everything below, including input and aim, is skipped while the stats animation runs.
        if (isAnimationBlock)
            return;

        // Y toggles between hold-to-clean and toggle-to-clean, reports the new mode on the HUD and
        // cancels any axe charge.
        if (!GameManager.isTransactionBlock)
        {
            if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Y))
            {
                RG.data.css.toggleToClean = !RG.data.css.toggleToClean;

                RG.gm.hudManager.SendInfoMessage(RG.Trns("info.clean_mode") + ": " + (RG.data.css.toggleToClean ? RG.Trns("info.enabled") : RG.Trns("info.disabled")));
                isAxePowering = false;
            }
        }


        if (!isMenuOpened)
        {
            levelTimer += Time.deltaTime;

            // Sends LEVEL1_IDLE once after 300 counted seconds on FridgeLevel1. GetLevelStatistic
            // checks the same condition again.
            if (!isFirstLevelAchievementChecked && levelTimer >= 300 && currentLevelType == LevelType.FridgeLevel1)
            {
                isFirstLevelAchievementChecked = true;
                RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.LEVEL1_IDLE);
            }
        }


        #region TEST SWITCH TOOLS
        // Keys 1 to 7 pick tools by slot. Slot 0 is always allowed; the others need the matching
        // openedTools entry.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            UpdateTool(ToolTypes.ToolType.PowerWashingBaseTool);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (RG.data.css.openedTools[1])
                UpdateTool(ToolTypes.ToolType.LeafBlowingTool);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (RG.data.css.openedTools[2])
                UpdateTool(ToolTypes.ToolType.PowerWashingHardTool);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (RG.data.css.openedTools[3])
                UpdateTool(ToolTypes.ToolType.Pickaxe);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            if (RG.data.css.openedTools[4])
                UpdateTool(ToolTypes.ToolType.Flamethrowers);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            if (RG.data.css.openedTools[5])
                UpdateTool(ToolTypes.ToolType.Detergent);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            if (RG.data.css.openedTools[6])
                UpdateTool(ToolTypes.ToolType.Axe);
        }
        // Scroll down or R moves to the next opened tool. Passing the last slot falls back to the
        // base tool: from slot 5 with slot 6 locked, i reaches 7, the base tool is chosen, and the
        // i < toolsCount check skips a second call.
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll < 0f || RG.input.GetButtonDown(RgInputManager.GameButtonType.R))
        {
            int i = (int)ToolTypes.tool;
            int toolsCount = System.Enum.GetValues(typeof(ToolTypes.ToolType)).Length;
            do
            {
                i++;
                if (i >= toolsCount)
                {
                    UpdateTool(ToolTypes.ToolType.PowerWashingBaseTool);
                    break;
                }
            }
            while (!RG.data.css.openedTools[i]);
            if (i < toolsCount)
                UpdateTool((ToolTypes.ToolType)i);
        }
        else if (scroll > 0f)
        {
            // Scroll up moves to the previous opened tool and wraps from -1 to the last slot. From
            // slot 0 it tries slot 6 first, then 5, and so on.
            int i = (int)ToolTypes.tool;
            do
            {
                i--;
                if (i <= -1)
                    i = System.Enum.GetValues(typeof(ToolTypes.ToolType)).Length - 1;
            }
            while (!RG.data.css.openedTools[i]);
            UpdateTool((ToolTypes.ToolType)i);
        }
        #endregion

        #region TEST END WIN
        // The inspector flag forces the popup. Demo-style builds show it automatically once the
        // level has been beaten for over a second and branches 0 and 1 have no levels left.
        bool toShowWinPopup = debugShowWinPopup;
        if (!toShowWinPopup)
        {
            switch (RG.gm.GAME_BUILD_TYPE)
            {
                case GameManager.GameBuildType.Demo:
                case GameManager.GameBuildType.OfflineEvent:
                case GameManager.GameBuildType.MainSkuDemo:

                    if (isBeaten && isBeatenTimer > 1 && !isEndScreenDisplayed)
                    {
                        if (!RG.gm.IsBranchHaveLevels(0) && !RG.gm.IsBranchHaveLevels(1))
                        {
                            toShowWinPopup = true;
                        }

                    }

                    break;
            }
        }

        if (toShowWinPopup)
        {
            debugShowWinPopup = false;
            isEndScreenDisplayed = true;
            RG.gm.popupController.DisplayPopup(RG.Trns("popup.job_done"), "");
            RG.gm.popupController.SetDemoEndWishlistSettings(false, false);
        }

        #endregion

        // The aim point is the cursor, unless the cursor is farther from the gun than the tool's
        // line length. For example, with the base tool at upgrade 2 the limit is 65 + 20 = 85, so
        // a cursor 100 units away puts the aim 85 units from the gun along the same direction.
        Vector3 cursorPosition = cursorController.transform.position;

        float lineMaxDistance = GetLineLengthMax();

        // Both values are measured from the cursor toward the gun, so playerToAimDir points back
        // at the player.
        GameManager.playerToCursorDistance = (characterController.gunPosition - new Vector2(cursorPosition.x, cursorPosition.y)).magnitude;

        GameManager.playerToAimDir = (characterController.gunPosition - new Vector2(cursorPosition.x, cursorPosition.y)).normalized;

        Vector3 shakeOffset = Vector3.zero;
        // Shake only applies to the hard tool during a main-mode room wash.
        if (ToolTypes.tool == ToolTypes.ToolType.PowerWashingHardTool && currentLevelStatusType == LevelStatusType.RoomWashing && isWashingMainMode)
        {
            shakeOffset = new Vector3(
                 Mathf.Sin(Time.time * shakeSpeed) * shakeRadius,
                 Mathf.Cos(Time.time * shakeSpeed * 1.3f) * shakeRadius,
                 0f
            );
        }

        // The distance clamp is off while the tool wheel or bonus mode is up, and outside the
        // gameplay scene.
        if (currentLevelStatusType != LevelStatusType.ToolWheel &&
            currentLevelStatusType != LevelStatusType.BonusMode &&
            GameManager.playerToCursorDistance > lineMaxDistance &&
        GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene)
        {
            GameManager.aimPosition = -(new Vector3(characterController.gunPosition.x, characterController.gunPosition.y) - cursorPosition).normalized * lineMaxDistance
                                      + new Vector3(characterController.gunPosition.x, characterController.gunPosition.y)
                                      + shakeOffset;
            GameManager.isMouseDistanceLonger = true;
        }
        else
        {
            GameManager.aimPosition = cursorPosition + shakeOffset;
            GameManager.isMouseDistanceLonger = false;

        }
        // Debug mirrors of the cursor, aim and right stick values, which can be watched in the
        // inspector.
        testCursorPosition = RG.gm.cursorController.transform.position;
        testAimPosition = GameManager.aimPosition;

        test = RG.input.GetRightStickValue();


        // Hover over a mini bonus moves None to HoverBonusMini and back again. The other states
        // are left alone here.
        if (!GameManager.isPopupOpened && !isMenuOpened)
        {

            switch (currentLevelStatusType)
            {
                case LevelStatusType.None:
                    selectedMiniBonus = HelperMoldwasher.GetHoveredMiniBonus();

                    if (selectedMiniBonus)
                    {
                        currentLevelStatusType = LevelStatusType.HoverBonusMini;
                    }

                    break;


                case LevelStatusType.HoverBonusMini:

                    selectedMiniBonus = HelperMoldwasher.GetHoveredMiniBonus();

                    if (!selectedMiniBonus)
                    {
                        currentLevelStatusType = LevelStatusType.None;
                    }

                    break;


            }


        }

        // While the picker is unlocked, moving the cursor onto its panel sets HoverPicker, and
        // leaving it returns to None.
        if (!GameManager.isTransactionBlock)
        {
            if (isBeaten && currentLevelType != LevelType.Garage)
                dirtyBonusesPicker.isLocked = true;
            else
            {
                switch (currentLevelStatusType)
                {
                    case LevelStatusType.RoomWashing:

                    case LevelStatusType.BonusMode:

                    case LevelStatusType.ToolWheel:
                        dirtyBonusesPicker.isLocked = true;
                        break;

                    default:
                        dirtyBonusesPicker.isLocked = false;

                        if (currentLevelStatusType != LevelStatusType.HoverPicker && dirtyBonusesPicker.isCursorOnPanel)
                        {
                            currentLevelStatusType = LevelStatusType.HoverPicker;
                        }

                        if (currentLevelStatusType == LevelStatusType.HoverPicker && !dirtyBonusesPicker.isCursorOnPanel)
                        {
                            currentLevelStatusType = LevelStatusType.None;
                        }

                        break;
                }
            }



        }

        if (currentLevelStatusType == LevelStatusType.BonusMode)
        {
            currentDirtyValue = selectedBonusController.UpdateAndGetDirtyPercentage();
        }


        #region CHECK ITEM TO CLEAN
        // Cleaned items are counted and unclean active items under the cursor are collected. Among
        // those with a visible pixel, the one with the highest mold sorting order wins. On equal
        // orders the first one wins, because the test is strictly greater.
        var lastHoveredItemToClean = hoveredItemToClean;
        hoveredItemToClean = null;
        if (currentLevelStatusType != LevelStatusType.BonusMode &&
        currentLevelStatusType != LevelStatusType.ToolWheel && !isBeaten
        )
        {
            int cleanedItemCount = 0;

            List<ItemToClean> hoveredItems = new List<ItemToClean>();

            itemsToClean.ForEach(itc =>
            {
                if (itc.isCleaned)
                {
                    cleanedItemCount++;
                }
                else if (!GameManager.isTransactionBlock && itc.gameObject.activeInHierarchy && HelperMoldwasher.IsCursorInItemHitBox(itc))
                {
                    hoveredItems.Add(itc);
                }
            });

            if (hoveredItems.Count >= 1)
            {
                hoveredColoredItems = hoveredItems.FindAll(hi => hi.GetColorOfHoveredPixel(hi.mainSr.sprite).a > 0.01f );

                if (hoveredColoredItems.Count == 0)
                {
                    //all is air
                }
                else if (hoveredColoredItems.Count == 1)
                {
                    hoveredItemToClean = hoveredColoredItems[0];
                }
                else
                {
                    int maxLayer = -1;
                    hoveredColoredItems.ForEach(hci =>
                    {
                        if (hci.moldSr.sortingOrder > maxLayer)
                        {
                            hoveredItemToClean = hci;
                            maxLayer = hci.moldSr.sortingOrder;
                        }

                    });
                }
            }

            if (hoveredItemToClean)
            {
                currentDirtyValue = hoveredItemToClean.UpdateAndGetDirtyPercentage();
            }



            // The win needs all items cleaned, no leaves left and the bag counter's x at least its
            // y. The Garage also needs no reward pending and an unlocked door. Other levels set
            // isBeaten inside LevelIsBeaten before its first yield, so the next frame skips this
            // block.
            if (cleanedItemCount == itemsToClean.Count)
            {
                if (leafManager.leafControllers.Count == 0)
                {
                    if (leafManager.countOfBagsOnLevelAndDone.x >= leafManager.countOfBagsOnLevelAndDone.y)
                    {
                        if (currentLevelType == LevelType.Garage)
                        {
                            if (!RG.gm.garageController.isRewardAvailable && !RG.gm.garageController.isDoorLocked)
                            {
                                StartCoroutine(LevelIsBeaten());
                            }
                        }
                        else
                        {
                            StartCoroutine(LevelIsBeaten());
                        }
                    }
                }
            }

        }

        // Compared against the value captured before this frame's hover search.
        if (hoveredItemToClean != lastHoveredItemToClean)
        {
            onHoveredItemToCleanChange?.Invoke();
        }


        if (isBeaten)
        {
            isBeatenTimer += Time.deltaTime;
        }


        // The picked colour only changes on fairly opaque mold pixels. The mold difference falls
        // back to 0 without a hovered mold sprite.
        if (hoveredItemToClean)
        {
            if (hoveredItemToClean.moldSr.sprite)
            {
                Color hoveredMoldPixelColor = hoveredItemToClean.GetColorOfHoveredPixel(hoveredItemToClean.moldSr.sprite);
                if (hoveredMoldPixelColor.a > 0.25f)
                    this.colorPicker = hoveredMoldPixelColor;


                moldDiffFromSelectedItemToClean = hoveredItemToClean.shaderBuffer.moldDiff;
            }
            else
            {
                moldDiffFromSelectedItemToClean = 0;
            }
        }
        else
        {
            moldDiffFromSelectedItemToClean = 0;
        }



        // The dirt bar width is 0.13 times the dirty value, so 0.5 gives 0.065. The shader _Fill
        // gets the raw value.
        Transform dirtyLine = GameManager.instance.hudManager.dirtyToCleanLineSr.transform;

        #region GUI TOP LEFT
        if (isBeaten)
        {
            text.text = "";
        }
        else if (currentLevelStatusType == LevelStatusType.BonusMode)
        {
            text.text = "Item";
            dirtyLine.localScale = new Vector3(0.13f * currentDirtyValue, dirtyLine.localScale.y, 1);

            GameManager.instance.hudManager.dirtyLineMaterial.SetFloat("_Fill", currentDirtyValue);
        }
        else if (hoveredItemToClean)
        {
            // The translation key is built from the display name in lower case with spaces turned
            // into underscores.
            text.text = RG.Trns("itc." + hoveredItemToClean.itemToCleanData.displayName.ToLower().Replace(" ", "_"));
            dirtyLine.localScale = new Vector3(0.13f * currentDirtyValue, dirtyLine.localScale.y, 1);

            GameManager.instance.hudManager.dirtyLineMaterial.SetFloat("_Fill", currentDirtyValue);
            hoveredItemDataExtraTimer = 0.2f;

        }
        else
        {
            if (text.text.Length > 0)
            {
                hoveredItemDataExtraTimer -= Time.deltaTime;
                if (hoveredItemDataExtraTimer < 0)
                {
                    text.text = "";
                    dirtyLine.localScale = new Vector3(0, dirtyLine.localScale.y, 1);
                    GameManager.instance.hudManager.dirtyLineMaterial.SetFloat("_Fill", 0);

                }
            }
        }
        #endregion

        // While washing, the spray listeners run each frame, and materials get the live triple
        // radius and angle when the triple tool is active.
        if (currentLevelStatusType == LevelStatusType.RoomWashing)
        {
            sprayUpdates?.Invoke();

            waterTrailMaterials.ForEach(wtm =>
            {
                if (SprayController.IsTripleTool())
                {
                    wtm.SetFloat("_TripleRadius", RG.gm.levelManager.sprayController.tripleCurrentRadius);
                    wtm.SetFloat("_TripleBaseAngle", RG.gm.levelManager.sprayController.tripleAngle);
                }
            });
        }
        else if (currentLevelStatusType == LevelStatusType.BonusMode)
        {
            splashesOnBonusPs.transform.parent.position = GameManager.aimPosition;

            if (!isMenuOpened && !GameManager.isPopupOpened)
            {
                // In toggle mode a press flips washing. In hold mode a press starts it and a
                // release stops it. Any press or release then replays or stops the splashes and
                // crunch sound to match the current state.
                bool isButtonOrBackActionDown =
                    RG.input.GetButtonDown(RgInputManager.GameButtonType.Action) ||
                    RG.input.GetButtonDown(RgInputManager.GameButtonType.Back);

                bool isButtonOrBackActionUp =
                    RG.input.GetButtonUp(RgInputManager.GameButtonType.Action) ||
                    RG.input.GetButtonUp(RgInputManager.GameButtonType.Back);

                if (isButtonOrBackActionDown || isButtonOrBackActionUp)
                {
                    if (RG.data.css.toggleToClean && isButtonOrBackActionDown)
                    {
                        isWashingBonus = !isWashingBonus;
                    }

                    if (!RG.data.css.toggleToClean)
                    {
                        if (isButtonOrBackActionDown)
                        {
                            isWashingBonus = true;
                        }
                        else if (isButtonOrBackActionUp)
                        {
                            isWashingBonus = false;
                        }
                    }

                    if (isWashingBonus)
                    {
                        splashesOnBonusPs.Play();
                        RG.sound.PlaySound(SoundTypes.SoundType.CrunchNoise);
                    }
                    else
                    {
                        splashesOnBonusPs.Stop();
                        RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);
                    }
                }
            }
        }

        // While the wheel is open, Action, ToolWheel or Back closes it and applies the chosen
        // sector, where -1 means none. The method then returns, so that same press cannot also
        // start a spray.
        switch (currentLevelStatusType)
        {
            case LevelStatusType.ToolWheel:

                if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action) ||
                    RG.input.GetButtonDown(RgInputManager.GameButtonType.ToolWheel) ||
                    RG.input.GetButtonDown(RgInputManager.GameButtonType.Back)
                    )
                {
                    if (RG.gm.hudManager.wheelOfTools.selectedSector != -1)
                    {
                        UpdateTool(RG.gm.hudManager.wheelOfTools.GetSelectedTool());
                    }

                    RG.gm.hudManager.wheelOfTools.gameObject.SetActive(false);

                    currentLevelStatusType = LevelStatusType.None;

                }

                return;
        }

        // The ToolWheel button opens the wheel from any state except HoverPicker or BonusMode. It
        // also ends the spray and stops the axe loop.
        switch (currentLevelStatusType)
        {
            case LevelStatusType.HoverPicker:
            case LevelStatusType.BonusMode:
                break;

            default:

                if (RG.input.GetButtonDown(RgInputManager.GameButtonType.ToolWheel))
                {
                    RG.gm.hudManager.wheelOfTools.ShowWheel();

                    currentLevelStatusType = LevelStatusType.ToolWheel;

                    sprayController.EndSpray();

                    isAxeInContinueMode = false;
                }
                break;
        }

        // Presses are ignored while a popup, the menu or a transaction block is active.
        if (!GameManager.isPopupOpened && !isMenuOpened && !GameManager.isTransactionBlock)
        {
            if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action) ||
                RG.input.GetButtonDown(RgInputManager.GameButtonType.Back))
            {


                switch (currentLevelStatusType)
                {
                    case LevelStatusType.None:
                        {
                            // In the None state a press either starts charging the axe or starts a
                            // spray. This is skipped while spraying is locked or the character
                            // carries garbage.
                            if (!isSprayLocked && isSprayLockedForTheUpdates == 0)
                            {
                                if (!characterController.hasGarbage)
                                {
                                    //не нажали "остановить"
                                    if (currentLevelStatusType != LevelStatusType.RoomWashing)
                                    {
                                        if (ToolTypes.tool == ToolTypes.ToolType.Axe)
                                        {
                                            axePower = 0;
                                            isAxePowering = true;
                                        }
                                        else
                                        {
                                            StartCoroutine(StartSpray());
                                        }
                                    }
                                }
                            }

                            break;
                        }

                    // Picks up the hovered mini bonus. Unity's Destroy takes effect at the end of
                    // the frame, so bonusType can still be read for the picker.
                    case LevelStatusType.HoverBonusMini:
                        {
                            currentLevelStatusType = LevelStatusType.None;
                            RG.sound.PlaySound(SoundTypes.SoundType.GetBonus);

                            Destroy(selectedMiniBonus.gameObject);

                            AddBonusToPicker(selectedMiniBonus.bonusType);
                            break;
                        }

                    case LevelStatusType.RoomWashing:

                        // In toggle mode a press while washing ends the spray. If an axe loop is
                        // running, that press only clears continue mode, and the loop stops before
                        // its next strike.
                        if (RG.data.css.toggleToClean)
                        {
                            if (isAxeInContinueMode)
                            {
                                isAxeInContinueMode = false;
                            }
                            else
                            {
                                currentLevelStatusType = LevelStatusType.None;
                                sprayController.EndSpray();
                            }



                        }
                        break;
                }

            }
        }


        // A release ends a hold-mode wash, and running while spraying also ends it. For the Axe, a
        // release after charging starts the strike instead.
        bool isButtonOrBackActionUpLocal =
                    RG.input.GetButtonUp(RgInputManager.GameButtonType.Action) ||
                    RG.input.GetButtonUp(RgInputManager.GameButtonType.Back);

        bool isAxeTriggeredFix = ToolTypes.tool == ToolTypes.ToolType.Axe && isButtonOrBackActionUpLocal && currentLevelStatusType != LevelStatusType.BonusMode;

        bool isRunModeEnabledWhenSpraying = RG.gm.levelManager.characterController.isRunModeEnabled && currentLevelStatusType == LevelStatusType.RoomWashing;

        if (isAxeTriggeredFix || (isButtonOrBackActionUpLocal && currentLevelStatusType == LevelStatusType.RoomWashing && !RG.data.css.toggleToClean) || isRunModeEnabledWhenSpraying)
        {
            if (ToolTypes.tool == ToolTypes.ToolType.Axe && isAxePowering)
            {
                isAxePowering = false;
                StartCoroutine(StartSpray());

            }
            else
            {
                currentLevelStatusType = LevelStatusType.None;
                sprayController.EndSpray();
            }
        }
        #endregion

    }

    /// <summary>
    /// Sets RoomWashing, starts the spray and HUD, and sets material keywords for the triple and
    /// flamethrower tools. Axe and Pickaxe strike briefly and end at once. In toggle mode they then
    /// repeat by calling themselves with inCycle true.
    /// </summary>
    IEnumerator StartSpray(bool inCycle = false)
    {
        if (!inCycle)
        {
            // A fresh press while an axe loop is active cancels the loop and starts nothing.
            if (isAxeInContinueMode)
            {
                isAxeInContinueMode = false;
                yield break;
            }
        }

        if (currentLevelStatusType == LevelStatusType.ToolWheel || currentLevelStatusType == LevelStatusType.BonusMode)
        {
            isAxeInContinueMode = false;
            yield break;
        }


        currentLevelStatusType = LevelStatusType.RoomWashing;

        // True only when Action went down in the frame this runs. A Back press, or a call from a
        // release or from the repeat loop, gives false.
        isWashingMainMode = RG.input.GetButtonDown(RgInputManager.GameButtonType.Action);
        sprayController.StartSpray(isWashingMainMode);

        GameManager.hud.OnStartSpray(isWashingMainMode);

        sprayOnStart?.Invoke();

        waterTrailMaterials.ForEach(wtm =>
        {
            if (SprayController.IsTripleTool())
            {
                RG.gm.levelManager.sprayController.tripleRadiusTimer = 1;
                wtm.EnableKeyword("UNITY_TOOL_TRIPPLE_MODE_ENABLED");
            }
            else
            {
                wtm.DisableKeyword("UNITY_TOOL_TRIPPLE_MODE_ENABLED");
            }

            if (ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
                wtm.EnableKeyword("UNITY_TOOL_RED_COLOR");
            else
                wtm.DisableKeyword("UNITY_TOOL_RED_COLOR");
        });


        switch (ToolTypes.tool)
        {
            case ToolTypes.ToolType.Pickaxe:
            case ToolTypes.ToolType.Axe:
                onAxeStart?.Invoke();
                // The strike lasts 0.01 seconds before the status returns to None. The next strike
                // waits 0.2 seconds for the Pickaxe or 1.18 seconds for the Axe, and each Axe
                // cycle restarts charging from zero.
                yield return new WaitForSeconds(0.01f);

                currentLevelStatusType = LevelStatusType.None;
                sprayController.EndSpray();

                onAxeEnd?.Invoke();

                if (RG.data.css.toggleToClean)
                {

                    if (!inCycle)
                    {
                        isAxeInContinueMode = true;
                    }

                    if (isAxeInContinueMode)
                    {
                        if (ToolTypes.tool == ToolTypes.ToolType.Axe)
                        {
                            axePower = 0;
                            isAxePowering = true;
                        }

                        if (ToolTypes.tool == ToolTypes.ToolType.Pickaxe)
                            yield return new WaitForSeconds(0.2f);
                        else
                            yield return new WaitForSeconds(1.18f);

                        StartCoroutine(StartSpray(true));
                    }
                }



                break;
        }

    }

    /// <summary>
    /// Bonus washing is cancelled first, even when the rest is blocked. A beaten level goes home
    /// directly for the Garage, or shows the stats popup otherwise, and sends achievements.
    /// Otherwise the menu is toggled unless endLevelOnly is set.
    /// </summary>
    public void OnEscape(bool endLevelOnly = false)
    {
        CancelBonusCleaningIfNeeded();


        if (GameManager.isTransactionBlock || isAnimationBlock || isLevelBeatenPopupDisplayed)
            return;


        if (isBeaten)
        {
            sprayController.EndSpray();
            isAxeInContinueMode = false;

            RG.gm.hudManager.HideTips();

            if (currentLevelType == LevelType.Garage)
            {
                EndLevelAndGoToHomeRoom();
            }
            else
            {
                StartCoroutine(ShowPopupWithLevelStats());

            }

            RG.achievements.CheckLevelAchievements();

            // Every usedTools flag must be true for USE_ALL_TOOLS.
            if (!usedTools.Contains(false))
                RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.USE_ALL_TOOLS);

            if (isOnlySecondary)
                RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.SECONDARY_ONLY);
        }
        else
        {


            #region TEST
            if (!endLevelOnly)
            {
                if (isMenuOpened)
                {
                    CloseLevelMenu();
                }
                else
                {
                    OpenLevelMenu();
                }

            }


            #endregion
        }
    }
    #region LEVEL STATS
    /// <summary>
    /// Slides the cleared sprite to (0, 45) over about 0.5 seconds with t = timer^2.5, so halfway t
    /// is about 0.18. Vector3.Lerp clamps any overshoot. It then opens the stats popup with the
    /// rewards and home callback.
    /// </summary>
    IEnumerator ShowPopupWithLevelStats()
    {
        isAnimationBlock = true;
        isLevelBeatenPopupDisplayed = true;

        var initClearedSpritePosition = RG.gm.hudManager.clearedSpriteRenderer.transform.localPosition;
        var endClearedSpritePosition = new Vector3(0, 45, 0);

        var timerOut = 0f;
        while (timerOut < 1)
        {
            timerOut += Time.deltaTime * 2f;

            var T = Mathf.Pow(timerOut, 2.5f);

            RG.gm.hudManager.clearedSpriteRenderer.transform.localPosition = Vector3.Lerp(initClearedSpritePosition, endClearedSpritePosition, T);

            yield return null;
        }

        List<string> rewardObj = RG.gm.hudManager.GetRewardData(currentLevelType);

        RG.gm.popupController.DisplayPopup(GetLevelName(), "");
        // The reward data needs at least three entries; a non-empty third entry sets the popup's
        // last flag.
        RG.gm.popupController.ShowLevelStats(GetLevelStatistic(), EndLevelAndGoToHomeRoom, rewardObj[0], rewardObj[1], (rewardObj[2].Length > 0));

        isAnimationBlock = false;
    }

    /// <summary>
    /// Branch index x picks a letter suffix, and branch 2 uses only the translated garage name. For
    /// branch 1, index 2 the result is the level word, "3a" and the level's translated name.
    /// </summary>
    private string GetLevelName()
    {

        string tempName;
        switch (RG.gm.selectedBranchAndIndex.x)
        {
            case 0:
            default:
                tempName = "";
                break;
            case 1:
                tempName = "a";
                break;
            case 2:
                tempName = RG.Trns("level.garage");
                break;

            case 3:
                tempName = "b";
                break;
            case 4:
                tempName = "c";
                break;
            case 5:
                tempName = "d";
                break;
            case 6:
                tempName = "e";
                break;
        }


        if (RG.gm.selectedBranchAndIndex.x != 2)
        {
            return RG.Trns("level.level") + " " + (RG.gm.selectedBranchAndIndex.y + 1) + tempName + " " + RG.Trns("level." + RG.gm.currentLevelType.ToString().ToLower() + ".name");
        }
        else
        {
            return RG.Trns("level.garage");
        }

    }

    /// <summary>
    /// Builds the stats text: missions, then the extra mold percent and hidden drops found when the
    /// level has any, then the play time. For example, two extras with dirt 0.2 and 0.5 give
    /// floor(1.3 * 100 / 2) = 65%. Only 100% grants CLEAN_OPTIONAL_MOLD.
    /// </summary>
    private string GetLevelStatistic()
    {
        string result = "";

        result += RG.gm.hudManager.GetMissions(true);
        result += "\n";
        #region EXTRA

        List<LevelAdditionalItemToClean> extraItems = RG.gm.levelTypes.levelAdditionalItemsToClean.FindAll(laitc => laitc.levelType == currentLevelType);

        if (extraItems.Count > 0)
        {
            float sum = 0;
            extraItems.ForEach(laitc => sum += 1f - laitc.itemToClean.UpdateAndGetDirtyPercentage(true));
            result += "\n";

            var extraDone = Mathf.Floor(sum * 100 / extraItems.Count);

            if (extraDone > 99.99f)
                RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.CLEAN_OPTIONAL_MOLD);

            result += RG.Trns("popup.stats.extra") + ": " + extraDone + "%";
        }
        #endregion

        #region BONUSES
        List<LevelBonus> bonuses = RG.gm.levelTypes.levelBonuses.FindAll(lb => lb.levelType == currentLevelType);

        if (bonuses.Count > 0)
        {
            result += "\n";
            int count = 0;
            bonuses.ForEach(lb =>
            {
                // A bonus counts as found when any save entry has its type, wherever it is stored.
                if (RG.data.css.bonusSaves.Exists(bs => bs.bonusType == lb.bonusType))
                {
                    count++;
                }
            });

            result += RG.Trns("popup.stats.hidden_drops") + ": " + count + "/" + bonuses.Count;
        }
        #endregion

        result += "\n";
        #region TIMER
        System.TimeSpan t = System.TimeSpan.FromSeconds(levelTimer);

        // Hours appear only when non-zero: 3725 seconds becomes 01:02:05, and 125 seconds becomes
        // 02:05.
        string answer = t.Hours > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds) : string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);

        if (levelTimer >= 300 && currentLevelType == LevelType.FridgeLevel1)
        {
            RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.LEVEL1_IDLE);
        }
        #endregion
        result += RG.Trns("popup.stats.time") + ": " + answer;
        return result;
    }
    #endregion

    /// <summary>
    /// Stops spraying and tips, then plays the ending cutscene once if it is pending. Otherwise it
    /// moves to the home room through a colour transition that turns chromatic aberration off.
    /// </summary>
    public void EndLevelAndGoToHomeRoom()
    {
        UnityEngine.Debug.Log("EndLevelAndGoToHomeRoom");
        sprayController.EndSpray();
        isAxeInContinueMode = false;

        RG.gm.hudManager.HideTips();

        if (toShowEnding)
        {
            isEndingWasDisplayed = true;
            toShowEnding = false;

            RG.gm.RunCutScene(CutSceneType.Ending);
        }
        else
        {
            StartCoroutine(
            GameManager.instance.goToSceneWithTransition(
                    GameManager.GameScene.TheHomeRoomScene,
                    Color.black,
                    GameManager.instance.screenTransitionController.homeRoomColor,
                    () =>
                    {
                        RG.gm.cameraController.StartChromaticAberration(false);
                    })
              );
        }
    }

    /// <summary>
    /// Counts down the frame lock set by CloseLevelMenu and never lets it go below zero.
    /// </summary>
    void LateUpdate()
    {
        isSprayLockedForTheUpdates--;
        if (isSprayLockedForTheUpdates < 0)
            isSprayLockedForTheUpdates = 0;

    }

    /// <summary>
    /// Spawns an item through the item manager and parents it to this object, so RemoveItemsToClean
    /// can destroy it at the next level start.
    /// </summary>
    public void AddItemToClean(string itemToCleanUniqueName, Vector3 position, float growSpeed, float lerpSpray, float shrink, float radiusMult, Sprite sprite = null)
    {
        List<ItemToClean> itcs = itemsToClean;
        itcs.Add(itemToCleanManager.SetAnItemToClean(itemToCleanUniqueName, position, growSpeed, lerpSpray, shrink, radiusMult, sprite));
        itcs[itcs.Count - 1].transform.parent = transform;
    }

    public void ResetLevelManager()
    {
        this.currentToolType = ToolTypes.ToolType.PowerWashingBaseTool;
        LevelManager.levelIsNotLoaded = true;

        toShowEnding = false;
        isEndingWasDisplayed = false;
    }

    /// <summary>
    /// Destroys every spawned item and replaces the list. A null list is left null.
    /// </summary>
    public void RemoveItemsToClean()
    {
        if (itemsToClean != null)
        {
            itemsToClean.ForEach(itc => Destroy(itc.gameObject));
            itemsToClean = new List<ItemToClean>();
        }
    }

    public void ReturnFromMenu()
    {
        characterController.ReturnFromMenu();
        ResetLevelStuff();
    }

    /// <summary>
    /// Enters bonus washing with washing off until the player presses.
    /// </summary>
    public void SetBonusMode()
    {
        RG.sound.PlaySound(SoundTypes.SoundType.GetItem);

        currentLevelStatusType = LevelStatusType.BonusMode;

        isWashingBonus = false;
    }

    /// <summary>
    /// x is the cleaned count and y is the total, for example (3, 5).
    /// </summary>
    public Vector2Int GetCountOfItemCleanedAndAll()
    {
        return new Vector2Int(
                    itemsToClean.Count(itc => itc.isCleaned),
                    itemsToClean.Count
            );
    }

    /// <summary>
    /// Leaves bonus mode, stops the effects, and after a second sends the bonus out and hands its
    /// type on.
    /// </summary>
    public void CurrentBonusIsCleaned()
    {
        currentLevelStatusType = LevelStatusType.None;
        splashesOnBonusPs.Stop();
        RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);

        StartCoroutine(moveBonusRemoveAndGet());
    }

    /// <summary>
    /// Returns an unfinished bonus to the picker with alreadyExists true, so no second save entry
    /// is added, and destroys the bonus object.
    /// </summary>
    public void CancelBonusCleaningIfNeeded()
    {
        if (currentLevelStatusType == LevelStatusType.BonusMode)
        {
            currentLevelStatusType = LevelStatusType.None;
            splashesOnBonusPs.Stop();
            RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);

            AddBonusToPicker(selectedBonusController.bonusModel.bonusType, true);
            Destroy(selectedBonusController.gameObject);
        }
    }

    /// <summary>
    /// Base reach is 18 for Pickaxe and Axe, 22 for Detergent and 65 otherwise, plus 10 per level
    /// of the first upgrade of currentToolType. Detergent at level 1 gives 32.
    /// </summary>
    public float GetLineLengthMax()
    {
        float result;
        switch (ToolTypes.tool)
        {
            case ToolTypes.ToolType.Pickaxe:
                result = 18;
                break;
            case ToolTypes.ToolType.Axe:
                result = 18;
                break;
            case ToolTypes.ToolType.Detergent:
                result = 22;
                break;
            default:
                result = 65;
                break;
        }

        return result + RG.data.css.upgrades[(int)currentToolType][0] * 10;
    }

    public float GetPlayerToAimDistance()
    {
        return Vector3.Distance(characterController.gunPosition, GameManager.aimPosition);
    }

    /// <summary>
    /// Hides the menu and blocks spray starts for the next three frames.
    /// </summary>
    public void CloseLevelMenu()
    {
        UnityEngine.Debug.Log("CloseLevelMenu");
        levelMenuButtons.SetActive(false);
        isSprayLockedForTheUpdates = 3;

        RG.sound.PlaySound(SoundTypes.SoundType.Click3);

        RG.gm.SetGameVersion(true);
        RG.gm.hudManager.UpdateHelpInfo(true);

    }

    /// <summary>
    /// Records the beaten level and credits its mission rewards. The Garage only plays its sound
    /// and stops.
    /// </summary>
    public IEnumerator LevelIsBeaten()
    {
        var levelType = RG.gm.currentLevelType;

        onLevelIsBeatenBeforeIncreasing?.Invoke();

        if (levelType != LevelType.Garage)
        {
            //открывает атоматически, как только игрок заходит в дверь
            if (levelType != LevelType.IntroDoor)
            {
                // The opened index only grows: beating index 2 makes the branch's value at least
                // 3. IntroDoor is not recorded here.
                RG.data.css.openedLevelIndexes[RG.gm.selectedBranchAndIndex.x] = Mathf.Max(RG.data.css.openedLevelIndexes[RG.gm.selectedBranchAndIndex.x], RG.gm.selectedBranchAndIndex.y + 1);
                RG.data.Save("level is beaten");
            }

            isBeaten = true;

            if (RG.gm.missionManager.isReplay)
            {
                RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.REPLAY_LEVEL);
            }

            LevelManager.levelIsNotLoaded = true;


            // Full builds flag the ending when branches 0, 1, 3, 4 and 5 report no levels left.
            // Branch 2 is not checked.
            switch (RG.gm.GAME_BUILD_TYPE)
            {
                case GameManager.GameBuildType.Steam:
                case GameManager.GameBuildType.DevDebugOnScreen:
                case GameManager.GameBuildType.TestNoSteam:
                    if (!isEndingWasDisplayed &&
                    !RG.gm.IsBranchHaveLevels(0, true)
                    && !RG.gm.IsBranchHaveLevels(1, true)
                    && !RG.gm.IsBranchHaveLevels(3, true)
                    && !RG.gm.IsBranchHaveLevels(4, true)
                    && !RG.gm.IsBranchHaveLevels(5, true)
                    )
                    {
                        toShowEnding = true;

                    }
                    break;

            }
        }





        switch (levelType)
        {
            case LevelType.Garage:
                RG.sound.PlaySound(SoundTypes.SoundType.LevelFinishedGarage);
                yield break;

            default:
                RG.sound.PlaySound(SoundTypes.SoundType.LevelFinished);
                break;
        }

        yield return new WaitForSeconds(0.01f);

        // Adds the matching level's coins and fresh cash to the save slot and to the lifetime
        // counters, then checks money achievements.
        RG.gm.levelTypes.levels.ForEach(level =>
        {
            if (level.levelType == currentLevelType)
            {
                Debug.Log("missionCoins " + level.missionCoins);

                RG.data.currentSaveSlot.coins += level.missionCoins;
                RG.data.css.countOfCollectedCoins += level.missionCoins;

                RG.data.currentSaveSlot.freshCash += level.missionFreshCash;
                RG.data.css.countOfCollectedFreshCash += level.missionFreshCash;

                RG.achievements.CheckMoneyAchievements();
            }

        });



        onLevelIsBeatenAfterIncreasing?.Invoke();

        RG.data.Save("level is beaten 2");


        yield return new WaitForSeconds(0.5f);
        GameManager.instance.hudManager.UpdateHudInfo();
    }

    public List<BonusMiniController> GetLevelMiniBonuses()
    {
        // Inactive bonuses are included.
        return levelObj.GetComponentsInChildren<BonusMiniController>(true).ToList();
    }

    private void ResetLevelStuff()
    {
        sprayController.EndSpray();
        isAxeInContinueMode = false;
        splashesOnBonusPs.Stop();
    }

    /// <summary>
    /// Leaving the gameplay scene for any other scene stops the spray, the axe loop, the splashes
    /// and the crunch sound.
    /// </summary>
    private void OnSceneUpdateHandler(GameManager.GameScene previousGameScene)
    {
        if (previousGameScene == GameManager.GameScene.LevelGameplayScene
        && GameManager.instance.currentGameScene != GameManager.GameScene.LevelGameplayScene)
        {
            // user escape level
            sprayController.EndSpray();
            isAxeInContinueMode = false;
            splashesOnBonusPs.Stop();
            RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);
        }
    }

    /// <summary>
    /// On IntroDoor the home button leads to the main menu and abort is disabled. Opening the menu
    /// ends any spray and drops RoomWashing to None.
    /// </summary>
    public void OpenLevelMenu()
    {
        if (RG.gm.currentLevelType == LevelType.IntroDoor)
        {
            levelMenuButtonManager.customButtonGoToHome.UpdateTextByKey("button.main_menu");

            levelMenuButtonManager.customButtonAbort.isDeactivated = true;
        }
        else
        {
            levelMenuButtonManager.customButtonGoToHome.UpdateTextByKey("button.home");

            levelMenuButtonManager.customButtonAbort.isDeactivated = false;
        }


        levelMenuButtonManager.SetActiveGroup(0);

        levelMenuButtonBackSr.sprite = RG.gm.homeRoomManager.homeRoomMenuButtonBackSprites[2];
        levelMenuButtons.SetActive(true);

        sprayController.EndSpray();

        isAxeInContinueMode = false;

        if (currentLevelStatusType == LevelStatusType.RoomWashing)
        {
            currentLevelStatusType = LevelStatusType.None;
        }

        splashesOnBonusPs.Stop();

        RG.sound.PlaySound(SoundTypes.SoundType.Click2);

        onOpenLevelMenu?.Invoke();

        RG.gm.SetGameVersion(false);
    }

    /// <summary>
    /// Skips calls for the tool that is already set. A tool change mid-wash ends the spray and the
    /// axe loop before the character, spray and HUD refresh.
    /// </summary>
    private void UpdateTool(ToolTypes.ToolType newToolType)
    {
        if (currentToolType == newToolType)
            return;

        UnityEngine.Debug.Log("UpdateTool " + newToolType + " from " + currentToolType);

        currentToolType = newToolType;
        if (currentLevelStatusType == LevelStatusType.RoomWashing)
        {
            currentLevelStatusType = LevelStatusType.None;
            isAxeInContinueMode = false;
            sprayController.EndSpray();
        }

        characterController.OnToolUpdate();
        sprayController.OnToolUpdate();
        GameManager.hud.OnToolUpdate();
    }

    IEnumerator moveBonusRemoveAndGet()
    {
        // Captured before the wait, so a later change of selectedBonusController does not redirect
        // this bonus.
        var selected = selectedBonusController;

        yield return new WaitForSeconds(1f);

        selected.movingController.GoOut();
        GameManager.hrManager.AddOrApplyClearedBonus(selected.bonusModel.bonusType);

    }

    /// <summary>
    /// Adds a picker entry for the bonus type. Unless alreadyExists is set, it also saves a
    /// dirty-pocket entry and checks bonus achievements.
    /// </summary>
    private void AddBonusToPicker(BonusType bonusType, bool alreadyExists = false)
    {
        BonusAsPickerItem pickerItem = Instantiate(bonusForPickerPrefab, new Vector3(100f, -300f), Quaternion.identity).GetComponent<BonusAsPickerItem>();

        pickerItem.bonusType = bonusType;
        pickerItem.typeOfPickerItem = TypeOfPickerItem.DirtyBonus;

        pickerItem.transform.parent = dirtyBonusesPicker.transform;

        dirtyBonusesPicker.AddItem(pickerItem);

        if (!alreadyExists)
        {
            RG.data.css.bonusSaves.Add(new BonusSave() { bonusType = bonusType, bonusSavePlace = BonusSavePlace.InPocketDirty });
            RG.data.Save("AddBonusToPicker in level " + bonusType);

            RG.achievements.CheckBonusAchievements();
        }
    }

    private void OnSettingsOpen()
    {
        UnityEngine.Debug.Log("test OnSettingsOpen LM");
        // Settings use back sprite 1 and the menu uses sprite 2.
        levelMenuButtonBackSr.sprite = RG.gm.homeRoomManager.homeRoomMenuButtonBackSprites[1];
    }

    private void OnSettingsBack()
    {
        UnityEngine.Debug.Log("test OnSettingsBack LM");
        levelMenuButtonBackSr.sprite = RG.gm.homeRoomManager.homeRoomMenuButtonBackSprites[2];
    }

    /// <summary>
    /// Snapshots every bonus under levelObj: its active state, an inactive copy under the same
    /// parent, and the item bound to it, with the last match winning. StartNewLevel reads these
    /// lists to restore the bonuses.
    /// </summary>
    IEnumerator InitSavedBonuses(List<ItemToClean> itemsToCleanOnLevelObj)
    {
        yield return new WaitForSeconds(0.01f);
        savedItcWithBindedBonuses = new List<ItemToClean>();
        savedBonusActiveState = new List<bool>();

        savedBonuses = new List<BonusMiniController>();
        savedBonuses = levelObj.GetComponentsInChildren<BonusMiniController>(true).ToList();

        savedBonusesCopy = new List<GameObject>();
        savedBonuses.ForEach(sb =>
        {
            savedBonusActiveState.Add(sb.gameObject.activeSelf);
            savedBonusesCopy.Add(Instantiate(sb.gameObject, sb.gameObject.transform.parent));
            savedBonusesCopy[savedBonusesCopy.Count - 1].SetActive(false);

            ItemToClean itcBindedWithBonus = null;
            itemsToCleanOnLevelObj.ForEach(itc =>
            {
                if (itc.bindedBonusMini == sb)
                {
                    itcBindedWithBonus = itc;
                }
            });

            savedItcWithBindedBonuses.Add(itcBindedWithBonus);

        });

    }

    IEnumerator InitWaterTrailMaterials()
    {
        // The list is replaced before the wait, so it is empty during that 0.01 seconds.
        waterTrailMaterials = new List<Material>();
        yield return new WaitForSeconds(0.01f);

        var materials = levelObj.GetComponentsInChildren<ItemToClean>().ToList().FindAll(itc => itc.setWaterTrailManually).Select(itc => itc.waterTrailShaderBuffer).ToList().Select(sb => sb.material).ToList();
        waterTrailMaterials.AddRange(materials);

        var materialStandAlone = levelObj.GetComponentsInChildren<ShaderBuffer>().ToList().FindAll(sb => sb.isWaterTrail);
        waterTrailMaterials.AddRange(materialStandAlone.Select(sb => sb.material));

        waterTrailMaterials.AddRange(itemsToClean.FindAll(itc => itc.waterTrailShaderBuffer.gameObject.activeSelf && itc.waterTrailShaderBuffer.material != null).Select(itc => itc.waterTrailShaderBuffer.material));

        // Gathers materials from items set manually, from standalone water-trail buffers and from
        // spawned items with an active trail, then removes duplicates.
        waterTrailMaterials = waterTrailMaterials.Distinct().ToList();

    }

}
