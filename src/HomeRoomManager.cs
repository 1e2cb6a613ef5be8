/*
 * Runs the hub room. Each frame it reads the cursor and input buttons and moves a single
 * RoomStatusType state between hovering, washing, bonus cleaning, sticker placing and picker
 * modes. It routes clicks to the cleaned items, the shop sign, the room lock, the vending machine,
 * the VHS, the stereo and the mission map. Cleanable items are spawned by name and kept in
 * itemsToClean, while collected bonuses move between two ItemPickers, wall stickers and the
 * entries in RG.data.css.bonusSaves. Start builds the room and loads saves, OnHomeRoomEntering
 * refreshes it on each visit, and ResetHomeRoom rebuilds it. Gacha purchases, bonus reward moves,
 * the unlock and the slide between the two rooms run as coroutines that set flags, and Update
 * returns early while those flags are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Random = UnityEngine.Random;

public class HomeRoomManager : MonoBehaviour
{
   public ParticleSystem particleSystemDust;
   public ParticleSystem particleSystemBlackTrue;
   public GameObject itemToCleanPrefab;
   public GameObject bonusForPickerPrefab;
   public GameObject bonusItemOnWallPrefab;
   /// <summary>
   /// selectionMaterials and selectionMaterialNames are parallel lists: the index of an item's
   /// uniqueName in selectionMaterialNames picks both its material and its slot in
   /// selectionOutlines.
   /// </summary>
   public List<Material> selectionMaterials;
   public List<ItemToCleanType> selectionMaterialTypes;
   public List<string> selectionMaterialNames;

   public CursorController cursorController;

   public TextMeshProUGUI text;
   public ItemPicker dirtyBonusesPicker;
   public ItemPicker cleanBonusesPicker;

   public BonusController selectedBonusController;

   public ItemOnWallController currentItemOnWall;

   /// <summary>
   /// Smoothed, squared cursor speed in the 0..1 range, updated by CalculateVelocity only while
   /// washing.
   /// </summary>
   public float mouseVelocity;

   /// <summary>
   /// Cursor speed, in world units per second, at which mouse washing reaches full particle
   /// strength; faster movement is clamped to it.
   /// </summary>
   public float mouseVelocityThreshold;

   /// <summary>
   /// Same cap as mouseVelocityThreshold but for gamepad mode, where it is further multiplied by
   /// the gamepad speed setting.
   /// </summary>
   public float gamepadVelocityThreshold;

   public GameObject lofiSystem;

   public Animator shopSignAnimator;
   public SpriteRenderer shopSignSr;

   public GameObject exclamationSign;
   public GameObject entertainmentSystem;
   public BoxCollider2D[] boxCollidersForStickers;
   public List<BoxCollider2D> boxCollidersForToys;
   public List<BoxCollider2D> boxCollidersShelfsForForToys;
   public List<SpriteRenderer> toolSrs;
   public TvVhsManager tvVhsManager;

   public GameObject homeRoomMenuButtons;
   public ButtonManager homeRoomMenuButtonManager;
   public SpriteRenderer homeRoomMenuButtonBackSr;
   public List<Sprite> homeRoomMenuButtonBackSprites;

   public List<GameObject> hoverTipObjects;
   
   public Vector3 test;

   /// <summary>
   /// Start-speed range of the dust particles at zero cursor speed; x and y become the min and max
   /// of the particle MinMaxCurve.
   /// </summary>
   public Vector2 speedMin;

   /// <summary>
   /// Start-speed range at full cursor speed; CalculateVelocity lerps each component between
   /// speedMin and this.
   /// </summary>
   public Vector2 speedMax;
   /// <summary>
   /// Emission arc in degrees at full cursor speed; at rest the arc is a full 360 degrees.
   /// </summary>
   public float arcMax = 90f;

   /// <summary>
   /// Dirt fraction shown on the HUD line, taken from the hovered item or the bonus being cleaned.
   /// </summary>
   public float currentDirtyValue = 1f;

   public List<ItemToClean> itemsToClean;

   public bool isWashingBonus;

   public ButtonController wishlistButtonInHomeMenu;
   public ItemToClean selectedItemToClean;

   public SpriteRenderer gachaBallSr;

   public List<Sprite> gachaBallSprites;

   public MovingController gachaBallMovingController;
   public SpriteRenderer blackBackgroundForBoughtToolShine;
   public SpriteRenderer starBackgroundForBoughtToolShine;
   public SpriteRenderer star2BackgroundForBoughtToolShine;
   public SpriteRenderer shinedIcon;

   public List<SpriteRenderer> lockSrs;

   public List<Sprite> lockSprites;

   /// <summary>
   /// Bonus objects placed in the scene; ResetHomeRoom destroys them and replaces them with fresh
   /// copies of savedBonusesOnSceneCopy.
   /// </summary>
   public List<GameObject> savedBonusesOnScene;

   /// <summary>
   /// Inactive clones of savedBonusesOnScene made in Start, used only as templates so a reset can
   /// restore the original set.
   /// </summary>
   public List<GameObject> savedBonusesOnSceneCopy;

   /// <summary>
   /// True from the moment a gacha roll starts until ApplyPurchaseLogic charges the coins; Update
   /// returns early while it is set.
   /// </summary>
   public bool isGachaPurchasing;

   /// <summary>
   /// Set by the unlock, room-slide and bonus reward coroutines so Update ignores input until they
   /// finish.
   /// </summary>
   public bool isAnimationPlayedWithLock;
   
   /// <summary>
   /// Raised with the new status first and the previous one second, and only when the value
   /// actually changes.
   /// </summary>
   public Action<RoomStatusType, RoomStatusType> onRoomStatusChange;

   public Action onOpenHomeMenu;

   /// <summary>
   /// Raised from Update when the hovered cleanable item changes; the argument is null when nothing
   /// is hovered.
   /// </summary>
   public Action<ItemToClean> onChangeSelectedItem;

   /// <summary>
   /// Map sprites indexed by the integer value of RG.data.settingsLanguage.
   /// </summary>
   public List<Sprite> mapSprites;

   /// <summary>
   /// Backing field for currentRoomStatusType; write through the property so onRoomStatusChange
   /// fires.
   /// </summary>
   [SerializeField] private RoomStatusType _currentRoomStatusType;

   /// <summary>
   /// Per-material hover fade values in 0..1, one slot per entry of selectionMaterialNames; Start
   /// sizes it to twelve slots.
   /// </summary>
   private List<float> selectionOutlines;

   /// <summary>
   /// Mini bonus under the cursor, refreshed each frame while the status is None or HoverBonusMini.
   /// </summary>
   private BonusMiniController selectedMiniBonus;

   /// <summary>
   /// Set when a sticker is lifted or selected, and cleared in LateUpdate, so the same press cannot
   /// also place or cancel the sticker in that frame.
   /// </summary>
   private bool blockAction;

   /// <summary>
   /// Cursor displacement per second between the last two frames.
   /// </summary>
   private Vector3 mouseVelocityVector;

   private Vector3 lastMousePos;

   /// <summary>
   /// Stickers and toys fixed on the wall; the list order matches the sorting layers given to them
   /// through SetLayers.
   /// </summary>
   private List<ItemOnWallController> itemsOnWall;

   /// <summary>
   /// Handle of the running PurchaseGacha coroutine so OpenMenu can stop it midway.
   /// </summary>
   private Coroutine activeGachaCoroutine;

   /// <summary>
   /// Index into randomGachaBonusesLeft of the rolled bonus; ApplyPurchaseLogic removes exactly
   /// this entry.
   /// </summary>
   private int gachaPurchasingBonusIndex;

   private BonusType gachaPurchasingBonusType;

   public RoomStatusType currentRoomStatusType
   {
      get => _currentRoomStatusType;
      // Assigning the current value again is ignored, so listeners see only real transitions.
      set
      {
         if (_currentRoomStatusType == value) return;
         var oldValue = _currentRoomStatusType;
         _currentRoomStatusType = value;
         onRoomStatusChange?.Invoke(_currentRoomStatusType, oldValue);
      }
   }

   /// <summary>
   /// The menu counts as open whenever its button root object is active.
   /// </summary>
   public bool isHomeRoomMenuOpened
   {
      get
      {
         return homeRoomMenuButtons.activeSelf;
      }
   }

   /// <summary>
   /// Becomes true at seven or more beaten levels.
   /// </summary>
   public bool isNewRoomAvailable
   {
      get
      {
         return RG.data.css.countOfBeatenLevels > 6;
      }
   }

   /// <summary>
   /// The room root sits at x = 0 in the base room and moves to x = -240 in the second room; any x
   /// below -100 counts as the second room.
   /// </summary>
   private bool inTheNewRoom
   {
      get
      {
         return transform.position.x < -100f;
      }
   }
   /// <summary>
   /// The order matters: itemsToClean must exist before items are spawned, and the closet and map
   /// are added first because SetRequiredItemsToClean does nothing on an empty list and
   /// ChangeMapSpriteImmediately expects the map at index 1.
   /// </summary>
   private void Start()
   {
      GameManager.hrManager = this;
      currentRoomStatusType = RoomStatusType.None;

      itemsToClean = new List<ItemToClean>();
      
      // Keeps the shop sign's animation state when the room object is disabled and enabled again.
      shopSignAnimator.keepAnimatorStateOnDisable = true;

      SetAnItemToCleanIfNeeded("ClosetMain", new Vector3(196, -59), false, 1.3f);
      SetAnItemToCleanIfNeeded("MissionMap", new Vector3(-128, 8), true, 1.1f);

      SetRequiredItemsToClean();

      // Twelve hover fade slots, one for each possible entry of selectionMaterialNames.
      selectionOutlines = new List<float> { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
      // Seeds the previous cursor position so the first velocity sample is not measured from the
      // origin.
      lastMousePos = RG.gm.cursorController.transform.position;
      
      itemsOnWall = new List<ItemOnWallController>();

      GameManager.lm.onLevelIsBeatenAfterIncreasing += OnLevelIsBeatenHandler; 
      LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;

      UpdateToolsInHub();
      // Loads saved bonuses after the tools are drawn; this also rebuilds the wall stickers and
      // refreshes shop stock.
      LoadHomeRoomFromSaves();

      StartCoroutine(showTips());

      homeRoomMenuButtonManager.onSettingsOpen += OnSettingsOpen;
      homeRoomMenuButtonManager.onSettingsBack += OnSettingsBack;

      dirtyBonusesPicker.onCursorHoverItemPicker += OnCursorHoverPickerChangeHandler;
      cleanBonusesPicker.onCursorHoverItemPicker += OnCursorHoverPickerChangeHandler;

      savedBonusesOnSceneCopy = new List<GameObject>();
      // Each scene bonus gets an inactive clone under the same parent, kept as a template for
      // ResetHomeRoom.
      savedBonusesOnScene.ForEach(sbos =>
      {
         savedBonusesOnSceneCopy.Add(Instantiate(sbos, sbos.transform.parent));
         savedBonusesOnSceneCopy[savedBonusesOnSceneCopy.Count - 1].SetActive(false);
      });

      // ResetHomeRoom does nothing until this is set.
      isInitialized = true;
   }


   /// <summary>
   /// Set by ResetHomeRoom so that the next OnHomeRoomEntering starts the tips again.
   /// </summary>
   private bool showTipsOnEnter;

   /// <summary>
   /// True when the sticker on the cursor was lifted off the wall rather than taken from the
   /// picker; placing it again then grants the replace achievement.
   /// </summary>
   private bool isStickerWasTakenFronTheWall;

   private bool isInitialized;

   /// <summary>
   /// Each frame the state machine runs in a fixed order: hover detection, picker locking, item
   /// hover and clicks, sticker lifting, HUD text, Action presses, washing particles, Action
   /// release, sticker cancel and finally cursor velocity; an early return skips every later step
   /// for that frame.
   /// </summary>
   private void Update()
   {
      GameManager.aimPosition = cursorController.gameObject.transform.position;
      
      // While a transaction, popup, the menu, a gacha roll or a locking animation is active, only
      // the aim position is updated.
      if (GameManager.isTransactionBlock || GameManager.isPopupOpened || isHomeRoomMenuOpened || isGachaPurchasing || isAnimationPlayedWithLock)
      {
         return;
      }

      if (currentRoomStatusType == RoomStatusType.None)
      {
         // The X button opens the mission map from idle, but only once the map item has been
         // cleaned.
         if (RG.input.GetButtonDown(RgInputManager.GameButtonType.X))
         {
            if (itemsToClean.Find(itc => itc.itemToCleanData.uniqueName == "MissionMap").isCleaned)
            {
               GoToScene(GameManager.GameScene.MissionMap);
               return;
            }
         }
      }
      
      // The shop sign and the lock button share the HoverButton status; on the lock button the
      // lock and arrow sprites wobble when they are shown.
      if (currentRoomStatusType == RoomStatusType.None)
      {
         var isHoveredShopButton = IsHoveredShopButton();
         var isHoveredNewRoomButton = IsHoveredNewRoomButton();
         
         if (isHoveredShopButton || isHoveredNewRoomButton)
         {
            currentRoomStatusType = RoomStatusType.HoverButton;

            if (isHoveredNewRoomButton)
            {
               if (lockSrs[0].sprite != null)
               {
                  lockSrs[0].gameObject.GetComponent<JellyAnimationController>().StartJellyAnimation();
               }
               if (lockSrs[2].sprite != null)
               {
                  lockSrs[2].gameObject.GetComponent<JellyAnimationController>().StartJellyAnimation();
               }
            }
         }
      }
      else if (currentRoomStatusType == RoomStatusType.HoverButton)
      {
         // HoverButton ends only when the cursor leaves both buttons.
         if (!IsHoveredShopButton() && !IsHoveredNewRoomButton())
         {
            currentRoomStatusType = RoomStatusType.None;
         }
      }

      // Mini bonuses are checked after the buttons, so a button hover set earlier in this frame
      // takes priority.
      if (currentRoomStatusType == RoomStatusType.None)
      {
         selectedMiniBonus = HelperMoldwasher.GetHoveredMiniBonus();
         if (selectedMiniBonus)
         {
            currentRoomStatusType = RoomStatusType.HoverBonusMini;
         }
      }
      else if (currentRoomStatusType == RoomStatusType.HoverBonusMini)
      {
         selectedMiniBonus = HelperMoldwasher.GetHoveredMiniBonus();
         if (!selectedMiniBonus)
         {
            currentRoomStatusType = RoomStatusType.None;
         }
      }
      
      // Both pickers are locked in washing, bonus, sticker and CD/VHS picker modes; the guarded
      // case also locks them in any other status while BonusManager.beforePlayCd is set.
      switch (currentRoomStatusType)
      {
         case RoomStatusType.RoomWashing:
         case RoomStatusType.BonusMode:
         case RoomStatusType.StickerToWall:
         case RoomStatusType.IsCdOrVhsPickerMode:
         case var _ when BonusManager.beforePlayCd:
            dirtyBonusesPicker.isLocked = true;
            cleanBonusesPicker.isLocked = true;
            break;
         default:
            dirtyBonusesPicker.isLocked = false;
            cleanBonusesPicker.isLocked = false;
            break;
      }

      // In bonus mode the HUD dirt value comes from the bonus being cleaned instead of a room
      // item.
      if (currentRoomStatusType == RoomStatusType.BonusMode)
      {
         currentDirtyValue = selectedBonusController.UpdateAndGetDirtyPercentage();
      }

      // selectedItemToClean is cleared every frame and chosen again below; in the modes skipped by
      // the next check it stays null and no change event is raised.
      var lastItemToClean = selectedItemToClean;
      selectedItemToClean = null;
      
      if (currentRoomStatusType != RoomStatusType.BonusMode &&
          currentRoomStatusType != RoomStatusType.StickerToWall &&
          currentRoomStatusType != RoomStatusType.IsCdOrVhsPickerMode &&
          currentRoomStatusType != RoomStatusType.HoverPicker &&
          currentRoomStatusType != RoomStatusType.HoverButton)
      {
         // When hit boxes overlap, the first item in the list becomes selectedItemToClean, while
         // currentDirtyValue ends up holding the value of the last hovered one.
         for (int index = 0; index < itemsToClean.Count; index++)
         {
            var itc = itemsToClean[index];
            if (!itc.doNotCheckPercentage)
            {
               var isCursorInItemHitBox = HelperMoldwasher.IsCursorInItemHitBox(itc);
               // The outline and the click actions apply only to items that are already cleaned
               // and under the cursor.
               var isNeedToShowOutlineOnItemHover = itc.isCleaned & isCursorInItemHitBox;
               
               if (isCursorInItemHitBox)
               {
                  currentDirtyValue = itc.UpdateAndGetDirtyPercentage(false);
                  if (!selectedItemToClean)
                  {
                     selectedItemToClean = itc;
                  }
                  itc.OnSprayUpdatesHomeRoom();
               }
               
               // Each branch returns so the click is handled only once; a VHS or stereo click that
               // does not open its picker falls through to the rest of the frame.
               if (isNeedToShowOutlineOnItemHover && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action))
               {
                  if (itc.itemToCleanData.uniqueName == "TvInHomeRoom")
                  {
                     tvVhsManager.OnTvClick(false);
                     return;
                  }

                  if (itc.itemToCleanData.uniqueName == "Vending")
                  {
                     activeGachaCoroutine =  StartCoroutine(PurchaseGacha());
                     return;
                  }

                  if (itc.itemToCleanData.uniqueName == "Vhs")
                  {
                     if (tvVhsManager.OnVhsClick())
                     {
                        currentRoomStatusType = RoomStatusType.IsCdOrVhsPickerMode;
                        return;
                     }
                  } 
                  else if (itc.itemToCleanData.uniqueName == "MissionMap")
                  {
                     GoToScene(GameManager.GameScene.MissionMap);
                     return;
                  } 
                  else if (itc.itemToCleanData.uniqueName == "Stereo" && currentRoomStatusType != RoomStatusType.HoverBonusMini)
                  {
                     if (GameManager.instance.musicPlayer.EnableCdPicker())
                     {
                        currentRoomStatusType = RoomStatusType.IsCdOrVhsPickerMode;
                        return;
                     }
                  }
               }
               
               // Outline fade: the slot rises by 2 per second while hovered (full in 0.5 s) and
               // falls by 5 per second otherwise; brightness is 1 - (1 - o)^3 on the way in and
               // o^3 on the way out, e.g. o = 0.5 gives 0.875 while hovered and 0.125 while
               // fading.
               var selectionMaterialIndex =
                  selectionMaterialNames.FindIndex(mt => itc.itemToCleanData.uniqueName == mt);
               if (selectionMaterialIndex > -1)
               {
                  selectionOutlines[selectionMaterialIndex] +=
                     isNeedToShowOutlineOnItemHover ? Time.deltaTime * 2 : -Time.deltaTime * 5;
                  selectionOutlines[selectionMaterialIndex] =
                     Mathf.Clamp01(selectionOutlines[selectionMaterialIndex]);
                  var progress = isNeedToShowOutlineOnItemHover
                     ? 1f - selectionOutlines[selectionMaterialIndex]
                     : selectionOutlines[selectionMaterialIndex];
                  selectionMaterials[selectionMaterialIndex].SetFloat("_Brightness",
                     isNeedToShowOutlineOnItemHover
                        ? 1f - progress * progress * progress
                        : progress * progress * progress);
               }

               // The vending tip scale is an eased, remapped form of the same fade slot. For
               // example, hovered with o = 0.9: 0.1^0.35 ≈ 0.447, flipped to 0.553, remapped by (p
               // - 0.4) / 0.31 to about 0.49, giving a scale of about (0.99, 0.49).
               if (itc.itemToCleanData.uniqueName == "Vending")
               {
                  var progress = isNeedToShowOutlineOnItemHover
                     ? 1f - selectionOutlines[selectionMaterialIndex]
                     : selectionOutlines[selectionMaterialIndex];
                  progress = Mathf.Pow(progress, 0.35f);
                  progress = isNeedToShowOutlineOnItemHover ? 1 - progress : progress;
                  progress = Mathf.Clamp01((progress - 0.4f) / 0.31f);
                  
                  // The width never drops below 0.5 while the height shrinks to zero, so the tip
                  // collapses vertically first.
                  hoverTipObjects[0].transform.localScale =
                     new Vector3(progress < 0.5f ? 1f - (0.5f - progress) : 1f, progress, 1);
               }
            }
         }

         // Listeners hear about both new hovers and hovers ending, in which case the argument is
         // null.
         if (lastItemToClean != selectedItemToClean)
         {
            onChangeSelectedItem?.Invoke(selectedItemToClean);
         }
      }

      // Back in idle lifts a wall item under the cursor; once currentItemOnWall is set, the rest
      // of the list is skipped, so the first match in list order is taken.
      if (currentRoomStatusType == RoomStatusType.None &&
          RG.input.GetButtonDown(RgInputManager.GameButtonType.Back))
      {
         itemsOnWall.ForEach(iow =>
         {
            if (currentItemOnWall == null)
            {
               if (iow.boxCollider2D.bounds.Contains(cursorController.transform.position))
               {
                  blockAction = true;
                  currentRoomStatusType = RoomStatusType.StickerToWall;
                  iow.isAttachedToCursor = true;
                  currentItemOnWall = iow;
                  isStickerWasTakenFronTheWall = true;
                  RG.sound.PlaySound(SoundTypes.SoundType.GetItem2);
                  // The lifted item's collider leaves the toy colliders;
                  // AttachCurrentStickerToWall adds it back for toys when it is placed.
                  boxCollidersForToys.Remove(currentItemOnWall.boxCollider2D);
               }
            }
         });
         
         // The remaining wall items get new layers 0, 2, 4 and so on in list order, and the lifted
         // item takes the next slot above them.
         if (currentItemOnWall != null)
         {
            itemsOnWall.Remove(currentItemOnWall); 
            for (int i = 0; i < itemsOnWall.Count; i++) itemsOnWall[i].SetLayers(i * 2);
            currentItemOnWall.SetLayers(itemsOnWall.Count * 2);
         }
      }

      // The HUD line width is the dirt fraction times 0.13 and the shader fill is the fraction
      // itself; with no hover or bonus both are reset to zero.
      Transform transformLine = GameManager.instance.hudManager.dirtyToCleanLineSr.transform;

      if (currentRoomStatusType == RoomStatusType.BonusMode)
      {
         text.text = "Item"; 
         transformLine.localScale = new Vector3(currentDirtyValue * 0.13f, transformLine.localScale.y, 1);
         GameManager.instance.hudManager.dirtyLineMaterial.SetFloat("_Fill", currentDirtyValue);
      }
      else if (selectedItemToClean)
      {
         // The label key is built from the display name, lowercased with spaces turned into
         // underscores, e.g. a name "Old Lamp" gives "itc.old_lamp".
         text.text = RG.Trns("itc." + selectedItemToClean.itemToCleanData.displayName.ToLower().Replace(" ", "_"));
         transformLine.localScale = new Vector3(currentDirtyValue * 0.13f, transformLine.localScale.y, 1);
         GameManager.instance.hudManager.dirtyLineMaterial.SetFloat("_Fill", currentDirtyValue);
      }
      else if (currentRoomStatusType == RoomStatusType.StickerToWall)
      {
         text.text = "";
         transformLine.localScale = new Vector3(0f, transformLine.localScale.y, 1);
         GameManager.instance.hudManager.dirtyLineMaterial.SetFloat("_Fill", 0f);
      }
      else
      {
         text.text = "";
         transformLine.localScale = new Vector3(0f, transformLine.localScale.y, 1);
         GameManager.instance.hudManager.dirtyLineMaterial.SetFloat("_Fill", 0f);
      }

      // An Action press does nothing while a CD/VHS picker is open or a picker is hovered.
      if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action))
      {
         if (currentRoomStatusType != RoomStatusType.IsCdOrVhsPickerMode && currentRoomStatusType != RoomStatusType.HoverPicker)
         {
            
         // Lock button outcomes: not yet unlockable plays an error sound, unlockable runs the
         // unlock, and once opened it slides to the other room; the return skips the rest of the
         // frame.
         if (currentRoomStatusType == RoomStatusType.HoverButton)
         {
            if (IsHoveredShopButton())
            {
               GoToScene(GameManager.GameScene.Shop);
               exclamationSign.SetActive(false);
            }
            else if (!RG.data.css.isNewRoomOpened && !isNewRoomAvailable)
            {
               RG.sound.PlaySound(SoundTypes.SoundType.Wrong);
            }
            else if (!RG.data.css.isNewRoomOpened && isNewRoomAvailable)
            {
               StartCoroutine(RunUnlockAnimation());
            }
            else if (RG.data.css.isNewRoomOpened)
            {
               StartCoroutine(GoToAnotherRoom());
            }
            return;
         }
         else if (currentRoomStatusType == RoomStatusType.BonusMode)
         {
            // With toggleToClean an Action press switches bonus washing on and off; without it a
            // press starts washing and the release handler below stops it.
            if (RG.data.css.toggleToClean)
            {
               if (isWashingBonus)
               {
                  isWashingBonus = false;
                  particleSystemBlackTrue.Stop();
                  RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);
               }
               else
               {
                  isWashingBonus = true;
                  particleSystemBlackTrue.Play();
                  RG.sound.PlaySound(SoundTypes.SoundType.CrunchNoise);
               }
            }
            else
            {
               isWashingBonus = true;
               particleSystemBlackTrue.Play();
               RG.sound.PlaySound(SoundTypes.SoundType.CrunchNoise);
            }
         }
         else if (currentRoomStatusType == RoomStatusType.StickerToWall)
         {
            // blockAction prevents the press that selected the sticker in this frame from also
            // placing it; an item flagged isRed cannot be placed.
            if (!blockAction)
            {
               if (currentItemOnWall.isRed)
               {
                  RG.sound.PlaySound(SoundTypes.SoundType.Wrong);
               }
               else
               {
                  // The (-1, -1) argument keeps the sticker where the cursor left it; its local
                  // position is then cut to whole numbers and written to the save.
                  AttachCurrentStickerToWall(false, -Vector2.one);
                  var bonusSave = RG.data.css.bonusSaves.Find(bs => bs.bonusType == currentItemOnWall.bonusType);
                  bonusSave.bonusSavePlace = BonusSavePlace.OnWall;
                  bonusSave.coordinatesOnTheWallX = (int)currentItemOnWall.transform.localPosition.x;
                  bonusSave.coordinatesOnTheWallY = (int)currentItemOnWall.transform.localPosition.y;
                  Debug.Log(currentItemOnWall.bonusType + " position on the wall is " +
                            bonusSave.coordinatesOnTheWallX + " ," + bonusSave.coordinatesOnTheWallY);
                  currentItemOnWall = null;
                  currentRoomStatusType = RoomStatusType.None;
                  RG.data.Save("AttachCurrentStickerToWall");
               }
            }
         }
         else if (currentRoomStatusType == RoomStatusType.HoverBonusMini)
         {
            // Unity defers Destroy to the end of the frame, so the bonus type can still be read
            // from the mini bonus on the next line.
            currentRoomStatusType = RoomStatusType.None;
            RG.sound.PlaySound(SoundTypes.SoundType.GetBonus);
            if (selectedMiniBonus.bonusType == BonusType.Coin2)
            {
               RG.data.css.isCoinInHomeTaken = true;
            }
            Destroy(selectedMiniBonus.gameObject);
            // Called without alreadyExists, so a new InPocketDirty save entry is added and the
            // game is saved.
            AddBonusToPicker(selectedMiniBonus.bonusType);
         }
         else if (RG.data.css.toggleToClean)
         {
            // In toggle mode a press turns washing off or on; dust only starts here if an item is
            // hovered, and the block below starts it later if needed.
            if (currentRoomStatusType == RoomStatusType.RoomWashing)
            {
               currentRoomStatusType = RoomStatusType.None;
               particleSystemDust.Stop();
               RG.sound.StopSound(SoundTypes.SoundType.CleaningCloth);
            }
            else
            {
               currentRoomStatusType = RoomStatusType.RoomWashing;
               if (selectedItemToClean)
               {
                  particleSystemDust.Play();
                  RG.sound.PlaySound(SoundTypes.SoundType.CleaningCloth);
               }
            }
         }
         else
         {
            currentRoomStatusType = RoomStatusType.RoomWashing;
            if (selectedItemToClean)
            {
               particleSystemDust.Play();
               RG.sound.PlaySound(SoundTypes.SoundType.CleaningCloth);
            }
         }
         }
      }

      // While washing, dust runs only over an uncleaned hovered item and stops once nothing is
      // hovered or the item is clean.
      if (currentRoomStatusType == RoomStatusType.RoomWashing)
      {
         if (selectedItemToClean && !selectedItemToClean.isCleaned)
         {
            if (!particleSystemDust.isEmitting)
            {
               particleSystemDust.Play();
               RG.sound.PlaySound(SoundTypes.SoundType.CleaningCloth);
            }
         } 
         else if (!selectedItemToClean || (selectedItemToClean && selectedItemToClean.isCleaned))
         {
            if (particleSystemDust.isEmitting)
            {
               particleSystemDust.Stop();
               RG.sound.StopSound(SoundTypes.SoundType.CleaningCloth);
            }
         }
      }

      // In hold mode, releasing Action ends room washing or stops the bonus particles; bonus mode
      // itself stays active.
      if (RG.input.GetButtonUp(RgInputManager.GameButtonType.Action) && !RG.data.css.toggleToClean)
      {
         if (currentRoomStatusType == RoomStatusType.RoomWashing)
         {
            currentRoomStatusType = RoomStatusType.None;
            if (particleSystemDust.isEmitting)
            {
               particleSystemDust.Stop();
            }
            RG.sound.StopSound(SoundTypes.SoundType.CleaningCloth);
         } 
         else if (currentRoomStatusType == RoomStatusType.BonusMode && !RG.data.css.toggleToClean)
         {
            particleSystemBlackTrue.Stop();
            RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);
            isWashingBonus = false;
         }
      }
      
      // The dust emitter's parent follows the aim point every frame, even when not washing.
      particleSystemDust.transform.parent.position = GameManager.aimPosition;

      // Back cancels sticker placement and returns the bonus through AddOrApplyClearedBonus, which
      // puts a normal sticker back into the clean picker; blockAction stops the Back press that
      // lifted the sticker from also cancelling it.
      if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Back) && !blockAction && currentRoomStatusType == RoomStatusType.StickerToWall)
      {
         currentRoomStatusType = RoomStatusType.None;
         AddOrApplyClearedBonus(currentItemOnWall.bonusType);
         Destroy(currentItemOnWall.gameObject);
         currentItemOnWall = null;
      }
      
      CalculateVelocity();
   }

   /// <summary>
   /// Runs after every Update of the frame, so the one-frame input block lasts exactly one frame.
   /// </summary>
   private void LateUpdate()
   {
      blockAction = false;
   }

   /// <summary>
   /// Disabling the room always snaps it back to the base room layout.
   /// </summary>
   private void OnDisable()
   {
      MoveToBaseRoomImmediately();
   }

   /// <summary>
   /// The cursor position is sampled every frame so the first washing frame does not see a jump;
   /// the particles react only while washing.
   /// </summary>
   private void CalculateVelocity()
   {
      Vector3 currentMousePos = RG.gm.cursorController.transform.position;
      mouseVelocityVector = (currentMousePos - lastMousePos) / Time.deltaTime;
      lastMousePos = currentMousePos;

      if (currentRoomStatusType == RoomStatusType.RoomWashing)
      {
         // For example, with a threshold of 10 and a speed of 5: 5 / 10 = 0.5, squared to 0.25,
         // giving 250 particles per second and, with arcMax 90, an arc of 360 - 270 * 0.25 = 292.5
         // degrees.
         var mouseVelocityThresholdValue = RG.input.IsGamepadMode()
            ? gamepadVelocityThreshold
            : mouseVelocityThreshold;
         if (RG.input.IsGamepadMode())
         {
            mouseVelocityThresholdValue *= RG.data.settingsGamepadSpeed;
         }
         // Squaring the clamped ratio keeps slow movements weak and lets the effect rise sharply
         // near the cap.
         float clampedVelocity = Mathf.Min(mouseVelocityVector.magnitude, mouseVelocityThresholdValue);

         float normalizedVelocity = clampedVelocity / mouseVelocityThresholdValue;
         normalizedVelocity = normalizedVelocity * normalizedVelocity;

         mouseVelocity = Mathf.Lerp(mouseVelocity, normalizedVelocity, Time.deltaTime * 10f);

         var emissionModule = particleSystemDust.emission;
         emissionModule.rateOverTime = Mathf.Lerp(0f, 1000f, normalizedVelocity);

         var mainModule = particleSystemDust.main;
         mainModule.startSpeed =
            new ParticleSystem.MinMaxCurve(Mathf.Lerp(speedMin.x, speedMax.x, normalizedVelocity),
               Mathf.Lerp(speedMin.y, speedMax.y, normalizedVelocity));

         var angleRadians = Mathf.Atan2(mouseVelocityVector.y, mouseVelocityVector.x);
         var angleDegrees = angleRadians * Mathf.Rad2Deg;

         var shapeModule = particleSystemDust.shape;

         shapeModule.arc = Mathf.Lerp(360f, arcMax, normalizedVelocity);
         // The arc starts at the movement angle minus half its width, so the spray is centred on
         // the cursor's direction of travel.
         shapeModule.rotation = new Vector3(0f, 0f, angleDegrees - shapeModule.arc * 0.5f);
         
         RG.sound.SetParameterToSound("Pitch", SoundTypes.SoundType.CleaningCloth, normalizedVelocity);
      }
   }

   /// <summary>
   /// Called each time the player enters the room: unlocks newly earned items, shows the shop sign,
   /// picks the lock sprites, restarts tips after a reset and finishes an interrupted gacha
   /// purchase.
   /// </summary>
   public void OnHomeRoomEntering()
   {
      SetRequiredItemsToClean();

      if (entertainmentSystem.activeSelf)
      {
         tvVhsManager.UpdateTvOnHomeRoomEntering();
      }

      // The sign is shown once the first progress index reaches 2 and it is still hidden;
      // showShopSign animates it only at exactly 2.
      if (RG.data.css.openedLevelIndexes[0] >= 2 && !shopSignSr.enabled)
      { 
         StartCoroutine(showShopSign());
      }

      // Lock and lock-shadow sprites: none before the first progress index reaches 1 or after the
      // room is opened, the unlockable pair when isNewRoomAvailable, otherwise the locked pair.
      lockSrs[0].sprite = RG.data.css.openedLevelIndexes[0] < 1 ? null :
         RG.data.css.isNewRoomOpened ? null : 
         isNewRoomAvailable ? lockSprites[1] : lockSprites[0];
      
      lockSrs[1].sprite = RG.data.css.openedLevelIndexes[0] < 1 ? null : 
         RG.data.css.isNewRoomOpened ? null : 
         isNewRoomAvailable ? lockSprites[3] : lockSprites[2];
      
      // The arrow sprite is shown only after the second room is opened.
      lockSrs[2].sprite = RG.data.css.isNewRoomOpened ? lockSprites[4] : null;
      
      if (showTipsOnEnter)
      {
         showTipsOnEnter = false;
         StartCoroutine(showTips());
      }

      // A purchase cut off by leaving the room is charged and granted here; ApplyPurchaseLogic
      // does nothing if none is pending.
      if (isGachaPurchasing)
      {
         ApplyPurchaseLogic();
      }
      
      ChangeMapSpriteImmediately();
   }

   #region ItemsOnWall public

   /// <summary>
   /// Builds a wall item at the cursor from the bonus model and attaches it to the cursor; with
   /// quiet set, the status, sound and input block are left unchanged, which is how
   /// LoadHomeRoomFromSaves restores stickers.
   /// </summary>
   public void SelectStickerToSet(BonusType bonusType, bool quiet = false)
   {
      if (!quiet)
      {
         blockAction = true;
         currentRoomStatusType = RoomStatusType.StickerToWall;
         RG.sound.PlaySound(SoundTypes.SoundType.GetItem2);
      }
      
      ItemOnWallController itemOnWallController = Instantiate(bonusItemOnWallPrefab, cursorController.transform.position, Quaternion.identity).GetComponent<ItemOnWallController>();
      var bm = GameManager.bts.bonusModels.Find(bm => bm.bonusType == bonusType);
      itemOnWallController.bonusType = bm.bonusType;
      itemOnWallController.bonusCategory = bm.bonusCategory;
      itemOnWallController.spriteRenderer.sprite = bm.backgroundSprite;
      itemOnWallController.additionalSpriteRenderer.sprite = bm.additionalSprite;
      var additionalSpriteMaterial = GameManager.bts.bonusAdditionalSpriteMaterials.Find(bb => bb.bonusType == bonusType)?.additionalSpriteMaterial;
      if (additionalSpriteMaterial != null)
      {

         // A new material is made for each sticker, so setting the sticker texture below does not
         // change the material shared by others.
         itemOnWallController.additionalSpriteRenderer.material = new (additionalSpriteMaterial);
         if (GameManager.bts.useMainSpriteAsAdditionalTextureInShader.Contains(bonusType))
         {
            itemOnWallController.additionalSpriteRenderer.material.SetTexture("_TexStickerImg", bm.backgroundSprite.texture);   
         }
      }
      itemOnWallController.transform.parent = transform;
      itemOnWallController.isAttachedToCursor = true;
      // The new item takes the layer slot above every item already on the wall.
      itemOnWallController.SetLayers(itemsOnWall.Count * 2);
      itemOnWallController.SetBoxCollider();
      
      currentItemOnWall = itemOnWallController;
      isStickerWasTakenFronTheWall = false;
   }

   #endregion

   #region HomeRoomMenu public interface

   /// <summary>
   /// Opening the menu closes the CD and VHS pickers, returns a bonus being cleaned to the dirty
   /// picker and completes any gacha roll in progress.
   /// </summary>
   public void OpenMenu()
   {
      homeRoomMenuButtons.SetActive(true);
      homeRoomMenuButtonManager.SetActiveGroup(0);

      RG.sound.PlaySound(SoundTypes.SoundType.Click2);
      
      homeRoomMenuButtonBackSr.sprite = homeRoomMenuButtonBackSprites[0];
      
      tvVhsManager.DisableVhsPicker();
      RG.gm.musicPlayer.DisableCdPicker();
      
      CancelBonusCleaningIfNeeded();

      onOpenHomeMenu?.Invoke();

      // The roll is stopped, its shine visuals are cleared, and then it is charged and granted
      // immediately.
      if (isGachaPurchasing)
      {
         if (activeGachaCoroutine != null)
         {
            StopCoroutine(activeGachaCoroutine);
            blackBackgroundForBoughtToolShine.color = Color.clear;
            starBackgroundForBoughtToolShine.color = Color.clear;
            star2BackgroundForBoughtToolShine.color = Color.clear;
            shinedIcon.sprite = null;
            gachaBallSr.gameObject.SetActive(false);
         }
         ApplyPurchaseLogic();
      }

      RG.gm.SetGameVersion(false);
   }

   public void CloseMenu(bool noSound = false)
   {
      Debug.Log("CloseMenu");
      homeRoomMenuButtons.SetActive(false);
      if (!noSound)
      {
         RG.sound.PlaySound(SoundTypes.SoundType.Click3);
      }

      RG.gm.SetGameVersion(true);
      RG.gm.hudManager.UpdateHelpInfo(true);
   }

   private void OnSettingsOpen()
   {
      Debug.Log("test OnSettingsOpen HR");
      homeRoomMenuButtonBackSr.sprite = homeRoomMenuButtonBackSprites[1];
   }

   private void OnSettingsBack()
   {
      Debug.Log("test OnSettingsBack HR");
      homeRoomMenuButtonBackSr.sprite = homeRoomMenuButtonBackSprites[0];
   }

   #endregion
   
   #region Helpers

   /// <summary>
   /// Unlocks items by progress: stereo and its table at a first progress index of 1, TV, vending,
   /// VHS and its table at 3; names already present are skipped, so repeated calls are harmless.
   /// </summary>
   public void SetRequiredItemsToClean()
   {
      // Does nothing on an empty list, so the closet and map must be spawned before this is
      // called.
      if (itemsToClean == null || itemsToClean.Count == 0)
      {
         return;
      }

      if (RG.data.css.openedLevelIndexes[0] >= 1)
      {
         SetAnItemToCleanIfNeeded("Stereo", new Vector3(-120, -87), true, 1f);
         SetAnItemToCleanIfNeeded("TableForStereo", new Vector3(-125, -120), false, 1f);
         lofiSystem.SetActive(true);
      }

      if (RG.data.css.openedLevelIndexes[0] >= 3)
      {
         SetAnItemToCleanIfNeeded("TvInHomeRoom", new Vector3(-38, -55), true, 1f);
         SetAnItemToCleanIfNeeded("Vending", new Vector3(27, -51), true, 1f);
         SetAnItemToCleanIfNeeded("Vhs", new Vector3(-28, -114), true, 1f);
         SetAnItemToCleanIfNeeded("LilTableVhs", new Vector3(-10, -139), false, 1f);
         entertainmentSystem.SetActive(true);
      }
   }

   /// <summary>
   /// Entered from outside when a dirty bonus is picked; washing starts off until Action is
   /// pressed.
   /// </summary>
   public void SetBonusMode()
   {
      RG.sound.PlaySound(SoundTypes.SoundType.GetItem);
      currentRoomStatusType = RoomStatusType.BonusMode;
      isWashingBonus = false;
   }

   /// <summary>
   /// Called when a bonus is fully cleaned; the reward is granted after a short delay by
   /// moveBonusRemoveAndGet.
   /// </summary>
   public void CurrentBonusIsCleaned()
   {
      currentRoomStatusType = RoomStatusType.None;
      particleSystemBlackTrue.Stop();
      isWashingBonus = false;
      RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);
      StartCoroutine(moveBonusRemoveAndGet());
   }

   /// <summary>
   /// Only acts in bonus mode; the bonus goes back to the dirty picker with alreadyExists set,
   /// because its save entry already exists.
   /// </summary>
   public void CancelBonusCleaningIfNeeded()
   {
      if (currentRoomStatusType != RoomStatusType.BonusMode)
      {
         return;
      }
      
      currentRoomStatusType = RoomStatusType.None;
      particleSystemBlackTrue.Stop();
      isWashingBonus = false;
      RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);
      AddBonusToPicker(selectedBonusController.bonusModel.bonusType, true);
      Destroy(selectedBonusController.gameObject);
   }

   /// <summary>
   /// toolSrs[i] lines up with openedTools[i] and the shop sprite lists; owned tools get the full
   /// sprite and sorting order 102, others the outline at order 1.
   /// </summary>
   public void UpdateToolsInHub()
   {
      for (int i = 0; i < toolSrs.Count; i++)
      {
         toolSrs[i].sprite = RG.data.css.openedTools[i] ? GameManager.instance.shopManager.toolSprites[i] : GameManager.instance.shopManager.toolOutlineSprites[i];
         toolSrs[i].sortingOrder = RG.data.css.openedTools[i] ? 102 : 1;
      }
   }

   /// <summary>
   /// Blocks input for about 1.33 seconds; the controller is copied first so the reward uses the
   /// bonus that was cleaned, even if selectedBonusController changes during the wait.
   /// </summary>
   private IEnumerator moveBonusRemoveAndGet()
   {
      isAnimationPlayedWithLock = true;
      
      var bc = selectedBonusController;
      yield return new WaitForSeconds(1);
      bc.movingController.GoOut();
      AddOrApplyClearedBonus(bc.bonusModel.bonusType);
      yield return new WaitForSeconds(0.33f);
      isAnimationPlayedWithLock = false;
      
   }

   /// <summary>
   /// Cleaning sounds are stopped before leaving; a mission map request goes to the gameplay scene
   /// instead when a level is already loaded.
   /// </summary>
   private void GoToScene(GameManager.GameScene gameScene)
   {
      RG.sound.StopSound(SoundTypes.SoundType.CleaningCloth);
      RG.sound.StopSound(SoundTypes.SoundType.CrunchNoise);
      RG.sound.PlaySound(SoundTypes.SoundType.Click);
      if (gameScene == GameManager.GameScene.MissionMap && !LevelManager.levelIsNotLoaded)
      {
         GameManager.instance.GoToScene(GameManager.GameScene.LevelGameplayScene);
      }
      else
      {
         GameManager.instance.GoToScene(gameScene);
      }
   }

   /// <summary>
   /// Creates a dirty picker entry at a fixed spawn point; with alreadyExists false a new
   /// InPocketDirty save entry is added, saved and checked for achievements.
   /// </summary>
   public void AddBonusToPicker(BonusType bonusType, bool alreadyExists = false)
   {
      BonusAsPickerItem bonusAsPickerItem = Instantiate(bonusForPickerPrefab, new Vector3(100, -300), Quaternion.identity)
         .GetComponent<BonusAsPickerItem>();
      
      bonusAsPickerItem.bonusType = bonusType;
      bonusAsPickerItem.typeOfPickerItem = TypeOfPickerItem.DirtyBonus;

      bonusAsPickerItem.transform.parent = dirtyBonusesPicker.transform;

      dirtyBonusesPicker.AddItem(bonusAsPickerItem);

      if (!alreadyExists)
      {
         RG.data.css.bonusSaves.Add(new BonusSave { bonusType = bonusType, bonusSavePlace = BonusSavePlace.InPocketDirty });
         RG.data.Save("AddBonusToPicker in homeroom " + bonusType);
         RG.achievements.CheckBonusAchievements();
      }
   }

   /// <summary>
   /// Routes a cleaned bonus by the prefix of its enum name: coins go to the wallet, Vhs to the VHS
   /// shelf, CdDisc to the music player, and anything else to the clean picker. The matching save
   /// entry is updated, or added when missing, and the game is saved at the end in every case.
   /// </summary>
   public void AddOrApplyClearedBonus(BonusType bonusType)
   {
      int index = RG.data.css.bonusSaves.FindIndex(bs => bs.bonusType == bonusType);
      // Coins add their face value to both the wallet and the collected count, and their save
      // entry is removed instead of moved.
      if (bonusType.ToString().StartsWith("Coin"))
      {
         switch (bonusType)
         {
            case BonusType.Coin1:
               RG.data.currentSaveSlot.coins += 1;
               RG.data.css.countOfCollectedCoins += 1;
               RG.achievements.CheckMoneyAchievements();
               GameManager.instance.hudManager.UpdateHudInfo();
               RG.data.css.bonusSaves.RemoveAt(index);
               break;
            case BonusType.Coin2:
               RG.data.currentSaveSlot.coins += 2;
               RG.data.css.countOfCollectedCoins += 2;
               RG.achievements.CheckMoneyAchievements();
               GameManager.instance.hudManager.UpdateHudInfo();
               RG.data.css.bonusSaves.RemoveAt(index);
               break;
            case BonusType.Coin5:
               RG.data.currentSaveSlot.coins += 5;
               RG.data.css.countOfCollectedCoins += 5;
               RG.achievements.CheckMoneyAchievements();
               GameManager.instance.hudManager.UpdateHudInfo();
               RG.data.css.bonusSaves.RemoveAt(index);
               break;
         }
      }
      else if (bonusType.ToString().StartsWith("Vhs"))
      {
         if (index > -1)
         {
            RG.data.css.bonusSaves[index].bonusSavePlace = BonusSavePlace.Vhs;
         }
         else
         {
            RG.data.css.bonusSaves.Add(new BonusSave { bonusType = bonusType, bonusSavePlace = BonusSavePlace.Vhs});
         }
         RG.achievements.CheckVhsAchievements();
      }
      else if (bonusType.ToString().StartsWith("CdDisc"))
      {
         Debug.Log("AddOrApplyClearedBonus " + bonusType + " index " + index + " of " + RG.data.css.bonusSaves.Count);

         RG.gm.musicPlayer.AddCd(bonusType);
         if (index > -1)
         {
            RG.data.css.bonusSaves[index].bonusSavePlace = BonusSavePlace.InPlayer;
         }
         else
         {
            RG.data.css.bonusSaves.Add(new BonusSave { bonusType = bonusType, bonusSavePlace = BonusSavePlace.InPlayer});
         }
         RG.achievements.CheckBonusAchievements();
      }
      else
      {
         BonusAsPickerItem bonusAsPickerItem = Instantiate(bonusForPickerPrefab, new Vector3(100, -300), Quaternion.identity)
            .GetComponent<BonusAsPickerItem>();
      
         bonusAsPickerItem.bonusType = bonusType;
         bonusAsPickerItem.typeOfPickerItem = TypeOfPickerItem.SetableBonus;

         bonusAsPickerItem.transform.parent = transform;

         cleanBonusesPicker.AddItem(bonusAsPickerItem);
         if (index > -1)
         {
            RG.data.css.bonusSaves[index].bonusSavePlace = BonusSavePlace.InPocketClean;
         }
         else
         {
            RG.data.css.bonusSaves.Add(new BonusSave { bonusType = bonusType, bonusSavePlace = BonusSavePlace.InPocketClean});
         }
         RG.achievements.CheckBonusAchievements();
      }
      
      RG.data.Save("get bonus " + bonusType);

   }
   
   /// <summary>
   /// Spawns a cleanable item by unique name unless one with that name already exists; radius is 20
   /// times multRadius, e.g. 1.3 gives 26.
   /// </summary>
   public void SetAnItemToCleanIfNeeded(string itemToCleanUniqueName, Vector3 position, bool isSelectable = false, float multRadius = 1f)
   {
      if (itemsToClean != null && itemsToClean.Any(itc => itc != null && itc.itemToCleanData != null && itc.itemToCleanData.uniqueName == itemToCleanUniqueName)) 
         return;
   
      ItemToClean itemToClean = Instantiate(itemToCleanPrefab, position, Quaternion.identity).GetComponent<ItemToClean>();
      bool found = false;
      // Every entry is scanned with no early exit, so if names repeat, the last matching entry is
      // used.
      GameManager.instance.allItemsToCleanData.ForEach(itc =>
      {
         if (itc.uniqueName == itemToCleanUniqueName)
         {
            found = true;
            itemToClean.itemToCleanData = itc;
         }
      });
      itemToClean.transform.parent = transform;

      // An unknown name is logged and the new object destroyed, so nothing is added to
      // itemsToClean.
      if (!found)
      {
         Debug.LogError("itemToCleanType not found " + itemToCleanUniqueName);
         Destroy(itemToClean.gameObject);
         return;
      }

      itemToClean.initRadius = 20f * multRadius;
      itemToClean.initSprayLerp = 0.07f;
      itemToClean.growingSpeed = 0f;
      itemToClean.isSelectable = isSelectable;

      // Items whose names were saved as cleaned start already cleaned.
      if (RG.data.css.cleanedItemNamesInHub.Contains(itemToCleanUniqueName))
      {
         itemToClean.SetCleaned();
      }
      
      itemsToClean.Add(itemToClean);

      if (itemToCleanUniqueName == "TvInHomeRoom")
      {
         tvVhsManager.InitTv(itemToClean);
      }

      if (itemToCleanUniqueName == "MissionMap")
      {
         ChangeMapSpriteImmediately();
      }
   }

   /// <summary>
   /// The short delay lets the locale change take effect before the sprite is swapped.
   /// </summary>
   private IEnumerator ChangeMapSprite()
   {
      yield return new WaitForSeconds(0.02f);
      ChangeMapSpriteImmediately();
   }

   /// <summary>
   /// Rebuilds the room from the current save data: pickers, cleanable items, wall items and scene
   /// bonuses are destroyed and created again, and tips run on the next entry.
   /// </summary>
   public void ResetHomeRoom()
   {
      if (!isInitialized) return;
      shopSignSr.enabled = false;
      entertainmentSystem.SetActive(false);
      lofiSystem.SetActive(false);
      exclamationSign.SetActive(false);
      
      cleanBonusesPicker.CleanItems();
      dirtyBonusesPicker.CleanItems();
      currentItemOnWall = null;

      itemsToClean.ForEach(itc =>
      {
         Destroy(itc.gameObject);
      });
      
      itemsToClean = new List<ItemToClean>();

      SetAnItemToCleanIfNeeded("ClosetMain", new Vector3(196, -59), false, 1.3f);
      SetAnItemToCleanIfNeeded("MissionMap", new Vector3(-128, 8), true, 1.1f);

      SetRequiredItemsToClean();
      
      // Wall item colliders are also removed from the toy collider list before the objects go.
      itemsOnWall?.ForEach(iowc =>
      {
         boxCollidersForToys.Remove(iowc.boxCollider2D);
         Destroy(iowc.gameObject);
      });
      itemsOnWall = new List<ItemOnWallController>();

      UpdateToolsInHub();
      LoadHomeRoomFromSaves();
      
      showTipsOnEnter = true;

      tvVhsManager.ResetTv();

      savedBonusesOnScene.ForEach(sbos =>
      {
         if (sbos != null && sbos.gameObject != null)
         {
            Destroy(sbos.gameObject);
         }
      });
      
      savedBonusesOnScene = new List<GameObject>();
      // Fresh active copies come from the inactive templates made in Start, so the scene bonuses
      // return to their starting set.
      savedBonusesOnSceneCopy.ForEach(sbosc =>
      {
         savedBonusesOnScene.Add(Instantiate(sbosc, sbosc.transform.parent));
         savedBonusesOnScene[savedBonusesOnScene.Count - 1].SetActive(true);
      });
   }

   /// <summary>
   /// Hit test in room-local coordinates, so the box moves with the room; returns false while the
   /// sign is hidden.
   /// </summary>
   private bool IsHoveredShopButton()
   {
      if (!shopSignSr.enabled)
      {
         return false;
      }
      var pos = cursorController.transform.position - transform.position;
      var posX = pos.x;
      if (posX > -53 && posX < 20)
      {
         var posY = pos.y;
         if (posY > 73 && posY < 105)
         {
            return true;
         }
      }

      return false;
   }

   /// <summary>
   /// Active when a lock sprite is shown or the room is already opened; the box is tested in
   /// room-local coordinates and sits at a different x range depending on which room is shown.
   /// </summary>
   public bool IsHoveredNewRoomButton()
   {
      if (!lockSrs[0].sprite && !RG.data.css.isNewRoomOpened)
      {
         return false;
      }
      
      var pos = cursorController.transform.position - transform.position;
      if (inTheNewRoom)
      {
         var posX = pos.x;
         if (posX > 49 && posX < 87)
         {
            var posY = pos.y;
            if (posY > -15 && posY < 13)
            {
               return true;
            }
         }
      }
      else
      {
         var posX = pos.x;
         if (posX > 173 && posX < 211)
         {
            var posY = pos.y;
            if (posY > -15 && posY < 13)
            {
               return true;
            }
         }
      }

      return false;
   }
   
   /// <summary>
   /// The sign is animated in only at a first progress index of exactly 2, followed by the
   /// exclamation mark; otherwise it appears at once. English uses its own trigger names.
   /// </summary>
   private IEnumerator showShopSign(bool noAnimation = false)
   {
      if (RG.data.css.openedLevelIndexes[0] == 2 && !noAnimation)
      {
         yield return new WaitForSeconds(1.1f);
         shopSignSr.enabled = true;
         shopSignAnimator.SetTrigger(RG.data.settingsLanguage == Language.English ? "init" : "init_ne");
         yield return new WaitForSeconds(1.1f);
         exclamationSign.SetActive(true);
         Debug.Log("exclamationSign.SetActive(true) showShopSign");
      }
      else
      {
         shopSignSr.enabled = true;
         shopSignAnimator.SetTrigger(RG.data.settingsLanguage == Language.English ? "noanim" : "noanim_ne");
      }
   }
   
   #endregion

   /// <summary>
   /// Coroutines cannot start on an inactive object, so the map sprite is swapped directly in that
   /// case.
   /// </summary>
   private void OnLocaleChanged(Locale locale)
   {
      Debug.Log("OnLocaleChanged Home Room Manager" + RG.data.settingsLanguage);
      if (shopSignSr.enabled)
      {
         shopSignAnimator.SetTrigger(RG.data.settingsLanguage == Language.English ? "noanim" : "noanim_ne");
      }

      if (gameObject.activeInHierarchy)
      {
         StartCoroutine(ChangeMapSprite());
      }
      else
      {
         ChangeMapSpriteImmediately();
      }
   }

   /// <summary>
   /// Relies on the map being the second item in itemsToClean, as Start and ResetHomeRoom add the
   /// closet first and the map second.
   /// </summary>
   private void ChangeMapSpriteImmediately()
   {
      if (itemsToClean.Count > 1)
      {
         itemsToClean[1].mainSr.sprite = mapSprites[(int)RG.data.settingsLanguage];
      }
   }

   private void OnLevelIsBeatenHandler()
   {
      CheckAvailableShopItems();
   }

   /// <summary>
   /// Each tool is put in stock once its progress threshold (3, 9, 13, 15 or 17) is reached; the
   /// exclamation sign appears only if the tool is neither owned nor seen. The higher four tools
   /// are skipped for the three listed build types.
   /// </summary>
   private void CheckAvailableShopItems()
   {
      if (RG.data.css.openedLevelIndexes[0] >= 3 && !GameManager.instance.shopManager.toolsInStock[1])
      {
         GameManager.instance.shopManager.toolsInStock[1] = true;
         if (!RG.data.css.openedTools[1] &&
             !RG.gm.shopManager.SawTool(ToolTypes.ToolType.LeafBlowingTool))
         {
            exclamationSign.SetActive(true);
         }
      }
      
      if (RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.Demo
          && RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.OfflineEvent
          && RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.MainSkuDemo)
      {
         if (RG.data.css.openedLevelIndexes[0] >= 9 && !GameManager.instance.shopManager.toolsInStock[3])
         {
            GameManager.instance.shopManager.toolsInStock[3] = true;
            if (!RG.data.css.openedTools[3] && !RG.gm.shopManager.SawTool(ToolTypes.ToolType.Pickaxe))
            {
               exclamationSign.SetActive(true);
            }
         }

         if (RG.data.css.openedLevelIndexes[0] >= 13 &&
             !GameManager.instance.shopManager.toolsInStock[4])
         {
            GameManager.instance.shopManager.toolsInStock[4] = true;
            if (!RG.data.css.openedTools[4] &&
                !RG.gm.shopManager.SawTool(ToolTypes.ToolType.Flamethrowers))
            {
               exclamationSign.SetActive(true);
            }
         }
         
         if (RG.data.css.openedLevelIndexes[0] >= 15 && !GameManager.instance.shopManager.toolsInStock[5])
         {
            GameManager.instance.shopManager.toolsInStock[5] = true;
            if (!RG.data.css.openedTools[5] && !RG.gm.shopManager.SawTool(ToolTypes.ToolType.Detergent))
            {
               exclamationSign.SetActive(true);
            }
         }
         
         if (RG.data.css.openedLevelIndexes[0] >= 17 && !GameManager.instance.shopManager.toolsInStock[6])
         {
            GameManager.instance.shopManager.toolsInStock[6] = true;
            if (!RG.data.css.openedTools[6] && !RG.gm.shopManager.SawTool(ToolTypes.ToolType.Axe))
            {
               exclamationSign.SetActive(true);
            }
         }
      }
   }

   
   #region Wall

   /// <summary>
   /// Drops the current sticker onto the wall: adds it to itemsOnWall, moves it unless coordinates
   /// equal (-1, -1), and registers toy colliders; quiet skips the sound.
   /// </summary>
   private void AttachCurrentStickerToWall(bool quiet, Vector2 coordinates)
   {
      if (!quiet)
      {
         if (currentItemOnWall.bonusCategory == BonusCategory.Toy)
         {
            RG.sound.PlaySound(SoundTypes.SoundType.SetToy);
         }
         else
         {
            RG.sound.PlaySound(SoundTypes.SoundType.StickerToWall);
         }
      }
      currentItemOnWall.isAttachedToCursor = false;
      itemsOnWall.Add(currentItemOnWall);
      // The flag is cleared here, so the replace achievement is sent once for each lift and place.
      if (isStickerWasTakenFronTheWall)
      {
         isStickerWasTakenFronTheWall = false;
         RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.REPLACE_STICKER);
      }

      if (coordinates != new Vector2(-1, -1))
      {
         currentItemOnWall.transform.position = coordinates;
      }
      
      currentItemOnWall.SetItem();
      if (currentItemOnWall.bonusCategory == BonusCategory.Toy)
      {
         boxCollidersForToys.Add(currentItemOnWall.boxCollider2D);
      }

   }

   #endregion

   /// <summary>
   /// After 1.8 seconds, if the map is still dirty, shows the welcome tip, then five seconds later
   /// the map tip, which is hidden when the map is cleaned.
   /// </summary>
   private IEnumerator showTips()
   {
      yield return new WaitForSeconds(1.8f);

      var map = itemsToClean.Find(itc => itc.itemToCleanData.uniqueName == "MissionMap");
      
      if (!map.isCleaned)
      {
         RG.gm.hudManager.ShowTips(RG.Trns("hint.new_home"), 2, 4f);
         
         yield return new WaitForSeconds(5f);
         
         RG.gm.hudManager.ShowTips(RG.Trns("hint.clean_map"), 0, 12f);
         
         map.onCleanedAction += OnCleanedMapActionHandler;   
      }
   }

   private void OnCleanedMapActionHandler()
   {
      RG.gm.hudManager.HideTips();
   }

   /// <summary>
   /// Restores every saved bonus to its place (wall, player, dirty picker or clean picker) and then
   /// updates garage backlogs, the gacha pool, achievements and shop stock.
   /// </summary>
   private void LoadHomeRoomFromSaves()
   {
      RG.data.css.bonusSaves.ForEach(bs =>
      {
         switch (bs.bonusSavePlace)
         {
            case BonusSavePlace.OnWall:
               SelectStickerToSet(bs.bonusType, true);
               AttachCurrentStickerToWall(true, new Vector2(bs.coordinatesOnTheWallX, bs.coordinatesOnTheWallY));
               Debug.Log(bs.bonusType + " loaded to " + bs.coordinatesOnTheWallX + " ," + bs.coordinatesOnTheWallY);
               break;
            case BonusSavePlace.InPlayer:
               RG.gm.musicPlayer.AddCd(bs.bonusType);
               break;
            case BonusSavePlace.InPocketDirty:
               BonusAsPickerItem bonusAsPickerItem = Instantiate(bonusForPickerPrefab, new Vector3(100, -300), Quaternion.identity)
                  .GetComponent<BonusAsPickerItem>();
      
               bonusAsPickerItem.bonusType = bs.bonusType;
               bonusAsPickerItem.typeOfPickerItem = TypeOfPickerItem.DirtyBonus;

               bonusAsPickerItem.transform.parent = dirtyBonusesPicker.transform;

               dirtyBonusesPicker.AddItem(bonusAsPickerItem);
               break;
            case BonusSavePlace.InPocketClean:
               BonusAsPickerItem bonusAsPickerItem2 = Instantiate(bonusForPickerPrefab, new Vector3(100, -300), Quaternion.identity)
                  .GetComponent<BonusAsPickerItem>();
      
               bonusAsPickerItem2.bonusType = bs.bonusType;
               bonusAsPickerItem2.typeOfPickerItem = TypeOfPickerItem.SetableBonus;

               bonusAsPickerItem2.transform.parent = transform;

               cleanBonusesPicker.AddItem(bonusAsPickerItem2);
               break;
         }
      });
      // Loading wall stickers goes through SelectStickerToSet, which leaves its last sticker in
      // currentItemOnWall, so it is cleared here.
      currentItemOnWall = null;

      RG.data.css.beatenGaragePacks.ForEach(bgp =>
      {
         RG.gm.garageController.garagePacksInBackLog.Remove(bgp);
      });
      
      // Runs after beaten packs leave the backlog and before available packs do.
      MoveMissedBonusesToGacha();

      RG.data.css.availableGaragePacks.ForEach(agp =>
      {
         RG.gm.garageController.garagePacksInBackLog.Remove(agp);
      });
      
      RG.achievements.CheckGarageAchievements();
      
      CheckAvailableShopItems();
   }

   /// <summary>
   /// Adds each beaten pack's reward to the gacha pool unless it is None, Coin2 or Coin5, or
   /// already has a save entry.
   /// </summary>
   public void MoveMissedBonusesToGacha()
   {
      Debug.Log("MoveMissedBonusesToGacha beatenGaragePacks.Count " + RG.data.css.beatenGaragePacks.Count);
      RG.data.css.beatenGaragePacks.ForEach(bgp =>
      {
         RG.gm.garageController.garagePackModels.ForEach(gpm =>
         {
            if (gpm.garagePackType == bgp)
            {
               var bonusType = gpm.bonusReward;
               if (bonusType != BonusType.None && bonusType != BonusType.Coin2 && bonusType != BonusType.Coin5 &&
                   RG.data.css.bonusSaves.Exists(bs => bs.bonusType == gpm.bonusReward) == false)
               {
                  RG.gm.bonusManager.randomGachaBonusesLeft.Add(gpm.bonusReward);
                  Debug.Log("Add bonus " + gpm.bonusReward + " to randomGachaBonusesLeft");
               }
            }
         });
      });
   }

   /// <summary>
   /// Hovering either picker switches to HoverPicker; leaving it always returns to None.
   /// </summary>
   private void OnCursorHoverPickerChangeHandler(bool value)
   {
      if (value)
      {
         currentRoomStatusType = RoomStatusType.HoverPicker;  
      }
      else
      {
         currentRoomStatusType = RoomStatusType.None;  
      }
   }

   #region Gacha

   /// <summary>
   /// Needs at least 5 coins and a non-empty pool; the bonus is rolled at the start, but coins are
   /// taken only in ApplyPurchaseLogic, after about three seconds of shine.
   /// </summary>
   private IEnumerator PurchaseGacha()
   {
      if (RG.data.currentSaveSlot.coins >= 5 && GameManager.bm.randomGachaBonusesLeft.Count > 0)
      {
         isGachaPurchasing = true;
         // Random.Range with ints excludes the upper bound, so the index is always valid for the
         // list.
         gachaPurchasingBonusIndex = UnityEngine.Random.Range(0, GameManager.bm.randomGachaBonusesLeft.Count);
         gachaPurchasingBonusType = GameManager.bm.randomGachaBonusesLeft[gachaPurchasingBonusIndex];
         RG.sound.PlaySound(SoundTypes.SoundType.GachaInit);
         RG.sound.PlaySound(SoundTypes.SoundType.GetBonus);
         gachaBallSr.sprite = Helper.GetRandomElementFromList(gachaBallSprites);
         gachaBallSr.transform.position = new Vector3(6, -71);
         gachaBallSr.transform.localScale = new Vector3(0.33f, 0.33f);
         gachaBallSr.gameObject.SetActive(true);
         gachaBallMovingController.StartAgain();
         
         hoverTipObjects[0].transform.localScale = Vector3.zero;
         int selectionMaterialIndex = selectionMaterialNames.FindIndex(mt => mt == "Vending");
         // Resets the vending hover fade so the outline and tip do not stay up during the roll.
         selectionOutlines[selectionMaterialIndex] = 0f;

         yield return new WaitForSeconds(0.34f);
         
         shinedIcon.sprite = GameManager.instance.bonusTypes.bonusModels.Find(bm => bm.bonusType == gachaPurchasingBonusType)
            .backgroundSprite;
         
         shinedIcon.transform.position = Vector3.zero;

         float shineTimer = 0f;

         bool isItemSoundPlayed = false;

         RG.sound.PlaySound(SoundTypes.SoundType.GachaShine);
         // shineTimer rises by 0.33 per second, about 3 seconds in total. The glow ramps to full
         // by 0.33, holds to 0.66 and fades after; the icon is hidden before 0.5, grows from 0.23
         // to full scale by 0.6, then the ball shrinks away by about 0.75.
         while (shineTimer < 1f)
         {
            shineTimer += Time.deltaTime * 0.33f;
            Color firstShineColor;
            Color secondShineColor;
            Color outlineColor;

            ColorUtility.TryParseHtmlString("#9C8BCC40", out firstShineColor);
            ColorUtility.TryParseHtmlString("#99C9E390", out secondShineColor);
            
            outlineColor = Color.white;
            outlineColor.a = 0f;

            float powerShine;

            if (shineTimer > 0.66f)
            {
               powerShine = 1f - (shineTimer - 0.66f) * 3;
            }
            else
            {
               powerShine = shineTimer * 3;
            }

            powerShine = Mathf.Clamp01(powerShine);

            if (shineTimer < 0.5f)
            {
               shinedIcon.gameObject.transform.localScale = Vector3.zero;
            }
            else if (shineTimer > 0.6f)
            {
               shinedIcon.gameObject.transform.localScale = Vector3.one;
               gachaBallSr.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero,
                  Mathf.Pow(Mathf.Clamp01((shineTimer - 0.6f) * 6.66f), 2));
            }
            else
            {
               if (!isItemSoundPlayed)
               {
                  RG.sound.PlaySound(SoundTypes.SoundType.GetItem);
                  isItemSoundPlayed = true;
               }
               float powerScale = (shineTimer - 0.5f) * (1f/0.1f);
               shinedIcon.gameObject.transform.localScale = Vector3.Lerp(new Vector3(1, 1) * 0.23f, new Vector3(1, 1),
                  Mathf.Pow(powerScale, 0.5f));
            }

            blackBackgroundForBoughtToolShine.color =
               Color.Lerp(outlineColor, firstShineColor, powerShine);
            
            starBackgroundForBoughtToolShine.color =
               Color.Lerp(outlineColor, secondShineColor, powerShine);
            star2BackgroundForBoughtToolShine.color = starBackgroundForBoughtToolShine.color;
            
            starBackgroundForBoughtToolShine.transform.rotation =
               Quaternion.Euler(0f, 0f, -shineTimer * 45f + Time.time * 115f);
            
            star2BackgroundForBoughtToolShine.transform.rotation =
               Quaternion.Euler(0f, 0f, shineTimer*35f + 49f + Time.time * 114f);

            starBackgroundForBoughtToolShine.transform.localScale = new Vector3(0.05f, 0.05f, 1) * (0.38f + 0.72f * shineTimer);
            star2BackgroundForBoughtToolShine.transform.localScale = new Vector3(0.04f, 0.04f, 1) * (0.25f + 0.95f * shineTimer);

            yield return null;
         }

         // Coins are charged and the bonus is granted before the icon flies out, so the purchase
         // stands even if the fly-out is interrupted.
         ApplyPurchaseLogic();
         
         var positionToMove = gachaPurchasingBonusType.ToString().StartsWith("CdDisc") ? new Vector3(300, -30f) : new Vector3(60f,  -146f);
         
         float timerOut = 0f;
         // The fly-out runs at 2.8 per second, about 0.36 seconds, to a CD spot for discs and to a
         // fixed spot for other bonuses.
         while (timerOut < 1f)
         {
            timerOut += Time.deltaTime * 2.8f;
            shinedIcon.transform.position = Vector3.Lerp(Vector3.zero, positionToMove,
               Mathf.Pow(timerOut, 2.5f));
            yield return null;
         }

         shinedIcon.sprite = null;
      }
      else
      {
         RG.sound.PlaySound(SoundTypes.SoundType.Wrong);
      }
   }

   /// <summary>
   /// The isGachaPurchasing guard makes this charge only once for each roll, whichever of the
   /// coroutine, OpenMenu or OnHomeRoomEntering reaches it first.
   /// </summary>
   private void ApplyPurchaseLogic()
   {
      if (!isGachaPurchasing)
      {
         return;
      }
      RG.data.currentSaveSlot.coins -= 5;
      GameManager.instance.hudManager.UpdateHudInfo();
      AddOrApplyClearedBonus(gachaPurchasingBonusType);
      GameManager.bm.randomGachaBonusesLeft.RemoveAt(gachaPurchasingBonusIndex);
      isGachaPurchasing = false;
      gachaBallSr.gameObject.SetActive(false);
      // The offer to play a rolled CD is started only while the room is active, since a coroutine
      // needs an active object.
      if (gameObject.activeInHierarchy && gachaPurchasingBonusType.ToString().StartsWith("CdDisc"))
      {
         StartCoroutine(RG.gm.bonusManager.AskToPlayCd(gachaPurchasingBonusType, 0.1f));
      }

      RG.achievements.CheckGachaAchievements();
   }


   #endregion
   
   #region With Lock
   /// <summary>
   /// Saves the unlock at once, then slides the lock away and the arrow in over 0.5 seconds, clears
   /// the lock sprites and resets their positions.
   /// </summary>
   private IEnumerator RunUnlockAnimation()
   {
      RG.sound.PlaySound(SoundTypes.SoundType.LockIsUnlocked);
      isAnimationPlayedWithLock = true;
      RG.data.css.isNewRoomOpened = true;
      RG.data.Save("isNewRoomOpened = true");
      lockSrs[0].gameObject.GetComponent<JellyAnimationController>().StartJellyAnimation();
      var arrowSr = lockSrs[2];
      arrowSr.sprite = lockSprites[4];
      arrowSr.gameObject.transform.localPosition += Vector3.right * 15;
      yield return new WaitForSeconds(0.25f);

      float timerOut = 0f;
      while (timerOut < 1f)
      {
         timerOut += Time.deltaTime * 2f;
         arrowSr.gameObject.transform.localPosition = Vector3.Lerp(Vector3.right * 15, Vector3.zero,
            Mathf.Pow(timerOut, 2.5f));
         lockSrs[0].gameObject.transform.localPosition = Vector3.Lerp(Vector3.zero, Vector3.right * 15,
            Mathf.Pow(timerOut, 2.5f));
         lockSrs[1].gameObject.transform.localPosition = lockSrs[0].gameObject.transform.localPosition;
         yield return null;
      }

      lockSrs[0].sprite = null;
      lockSrs[1].sprite = null;
      lockSrs[0].gameObject.transform.localPosition = Vector3.zero;
      lockSrs[1].gameObject.transform.localPosition = Vector3.zero;

      isAnimationPlayedWithLock = false;
      RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.UNLOCK_DECOR_ROOM);
   }

   /// <summary>
   /// Slides the room between x = 0 and x = -240 over one second. The arrow flips at the midpoint,
   /// fades out within the first 0.1 and fades back in over the last 0.1.
   /// </summary>
   private IEnumerator GoToAnotherRoom()
   {
      isAnimationPlayedWithLock = true;
      bool fromOldToNew = !inTheNewRoom;

      Vector3 initPosition = transform.position;
      Vector3 endPosition = fromOldToNew ? new Vector3(-240, 0) : Vector3.zero;

      Vector3 arrowInitPosition = lockSrs[2].transform.parent.transform.localPosition;
      Vector3 arrowEndPosition = fromOldToNew ? new Vector3(61, 0) : new Vector3(185, 0);
      
      // Clean picker items and the menu buttons are pinned to their world positions every frame,
      // so they stay on screen while the room moves under them.
      var cleanItemsPositions = new List<Vector3>();
      var objectsForSavingPositions = new List<GameObject>();
      
      cleanBonusesPicker.items.ForEach(item =>
      {
         objectsForSavingPositions.Add(item.gameObject);
      });
      objectsForSavingPositions.Add(homeRoomMenuButtons);
      
      objectsForSavingPositions.ForEach(obj =>
      {
         cleanItemsPositions.Add(obj.transform.position);
      });

      float timerOut = 0f;
      while (timerOut < 1f)
      {
         timerOut += Time.deltaTime * 1f;
         gameObject.transform.position = Vector3.Lerp(initPosition, endPosition, Mathf.Pow(timerOut, 2.5f));
         lockSrs[2].transform.parent.transform.localPosition = Vector3.Lerp(arrowInitPosition, arrowEndPosition, Mathf.Pow(timerOut, 2.5f));

         for (int index = 0; index < objectsForSavingPositions.Count; index++)
         {
            objectsForSavingPositions[index].transform.position = cleanItemsPositions[index];
         }
         
         lockSrs[2].flipX = fromOldToNew ? timerOut > 0.5f : timerOut < 0.5f;
         lockSrs[2].color = timerOut < 0.5f ? new Color(1, 1,1, Mathf.Clamp01(1 - timerOut * 10f)) : new Color(1, 1,1, Mathf.Clamp01(timerOut * 10f - 9));
         
         yield return null;
      }

      isAnimationPlayedWithLock = false;
   }

   /// <summary>
   /// Undoes the slide instantly: the room and menu go back to the origin, the arrow is reset and
   /// the clean picker items shift 240 units left.
   /// </summary>
   private void MoveToBaseRoomImmediately()
   {
      if (!inTheNewRoom) return;
      gameObject.transform.position =  Vector3.zero;
      homeRoomMenuButtons.transform.position = Vector3.zero;
      lockSrs[2].transform.parent.transform.localPosition = new Vector3(185, 0);
      lockSrs[2].flipX = false;
      lockSrs[2].color = Color.white;
      cleanBonusesPicker.items.ForEach(item =>
      {
         item.gameObject.transform.position += Vector3.left * 240f;
      });
   }
   
   #endregion

}
