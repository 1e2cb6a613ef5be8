/*
 * Runs the garage level. On each level start it spawns cleanable toys from the first entry of the
 * save's available garage packs. When the level manager reports the level beaten, it slides out a
 * reward box. Update hides the walls while the character is past a diagonal line, runs the box and
 * door slides on timers that sit at -1 when idle, and handles hovering and pressing Action on the
 * door and the gift. The ToggleDoor coroutine opens and closes the door. The GetReward coroutine
 * grants the rewards, moves the pack from available to beaten and saves. It then either spawns the
 * next pack's toys or marks the level beaten, and finally slides the box away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Serialization;

public class GarageController : MonoBehaviour {
    public GameObject wallObjects;

    public bool testIn;

    public bool isRewardAvailable;
    public Animator boxWithReward;

    public GameObject door;
    public Collider2D doorCollider;
    public GameObject clearedSignGarageGo;

    /// <summary>
    /// Spawn points are read by the same index as the current pack's sprite list, so this list
    /// needs at least as many entries as any pack has sprites.
    /// </summary>
    public List<Vector2> positions;
    public float doorPosition = 20;
    /// <summary>
    /// A value of -1 means no door slide is running; from 0 upward it is the slide progress, which
    /// finishes just past 1.
    /// </summary>
    private float doorTimer = -1f;
    public Collider2D giftCollider;

    public GameObject bonusMiniPrefab;
    public Sprite bonusMiniSprite;
    
    [SerializeField]
    public List<GaragePackModel> garagePackModels;
    public List<GaragePackType> garagePacksInBackLog;
    
    [FormerlySerializedAs("garagePacksInBackLogCopy")]
    public List<GaragePackType> garagePacksAll;

    public bool isDoorLocked;
    private bool isDoorOpened;
    private Vector3 startDoorPosition;
    private Vector3 endDoorPosition;
    /// <summary>
    /// Counts the rewards claimed by this component and feeds the lerps in AddItemsToClean;
    /// OnLevelStart does not reset it.
    /// </summary>
    private int currentPack;
    private GaragePackModel currentGaragePackModel;

    [SerializeField]
    private float boxAppearingTimer = -1f;
    [SerializeField]
    private Vector3 startBoxPosition;
    [SerializeField]
    private Vector3 endBoxPosition;

    /// <summary>
    /// OnLevelStart is run once by hand because the event only fires on later level starts.
    /// </summary>
    private void Start() {
        GameManager.lm.onLevelStartAction += OnLevelStart;
        GameManager.lm.onLevelIsBeatenBeforeIncreasing += OnLevelCleared;
        OnLevelStart();
        startBoxPosition = new Vector3(-221, -114);
        // The box's position in the scene becomes its resting point, then the box is parked off
        // screen at (-221, -114).
        endBoxPosition = boxWithReward.gameObject.transform.position;
        boxWithReward.gameObject.transform.position = startBoxPosition;
    }

    private void OnLevelStart() {
        // The handlers stay subscribed while the garage is inactive, so each one does nothing
        // unless the garage is in the active hierarchy.
        if (gameObject.activeInHierarchy) {
            isRewardAvailable = false;
            boxWithReward.gameObject.SetActive(false);
            
            isDoorOpened = false;
            isDoorLocked = false;
            doorCollider.gameObject.SetActive(true);
            doorTimer = -1f;
            boxAppearingTimer = -1f;

            AddItemsToClean();
            
            GameManager.hud.UpdateHudInfo();
        }
    }

    [ContextMenu("DebugGarageAchievements")]
    public void DebugGarageAchievements() {
        RG.achievements.CheckGarageAchievements();
    }

    /// <summary>
    /// Builds a new list, so removing entries from the backlog leaves garagePacksAll unchanged.
    /// </summary>
    public void ResetGarage() {
        if (garagePacksAll != null) {
            garagePacksInBackLog = new List<GaragePackType>(garagePacksAll);
        }
    }

    private void AddItemsToClean() {
        // Clears the level manager's previous items before spawning, so the toys of earlier packs
        // do not pile up.
        GameManager.lm.RemoveItemsToClean();

        currentGaragePackModel = garagePackModels.Find(gpm => gpm.garagePackType == RG.data.css.availableGaragePacks[0]);
        for (var i = 0; i < currentGaragePackModel.itemToCleanSprites.Count; i++) {
            // The two lerps scale with currentPack / model count, and Mathf.Lerp clamps once the
            // ratio reaches 1. For example, with 4 models and currentPack 2 the ratio is 0.5,
            // which gives 0.12 and 1.2. A sprite whose texture is 128 px wide then scales the
            // second value to 0.78.
            GameManager.lm.AddItemToClean("GarageCustomToy", positions[i], Mathf.Lerp(0.08f, 0.16f, (float) currentPack / garagePackModels.Count), 0.05f, 1.14f,
                Mathf.Lerp(1.55f,0.85f, (float) currentPack / garagePackModels.Count) * (currentGaragePackModel.itemToCleanSprites[i].texture.width == 128 ? 0.65f : 1f), currentGaragePackModel.itemToCleanSprites[i]);
        }

        // This runs over every item in the level manager's list, not just the ones added by the
        // loop.
        GameManager.lm.itemsToClean.ForEach(itc => {
            itc.SetWaterTrail(true);
            itc.baseCollider.SetActive(true);
        });
    }

    private void OnLevelCleared() {
        if (gameObject.activeInHierarchy) {
            Debug.Log("Garage OnLevelCleared");
            boxWithReward.gameObject.SetActive(true);
            boxWithReward.SetTrigger("idle");
            isRewardAvailable = true;
            // Setting the timer to 0 while isRewardAvailable is true starts the box sliding in.
            boxAppearingTimer = 0f;
        }
    }

    private void Update() {

        Vector3 characterPos = GameManager.character.transform.position;

        // The character is inside once it is above the line y = doorPosition - 0.5x. For example,
        // with doorPosition 20 and x = 10, inside means y > 15.
        testIn = characterPos.y > doorPosition - characterPos.x * 0.5f;

        // SetActive is only called when the state has to change, not every frame.
        if (testIn && wallObjects.activeSelf) {
            wallObjects.SetActive(false);
        } else if (!testIn && !wallObjects.activeSelf) {
            wallObjects.SetActive(true);
        }

        if (boxAppearingTimer > -1f) {
            giftCollider.enabled = false;
            // The box slides in over about 0.74 s (1/1.35), eased with power 5, and slides out
            // over about 0.57 s (1/1.75), eased with power 3. The gift stays unclickable for the
            // whole slide.
            boxAppearingTimer += Time.deltaTime * (isRewardAvailable ? 1.35f : 1.75f);
            if (isRewardAvailable) {
                boxWithReward.gameObject.transform.position = Vector3.Lerp(startBoxPosition, endBoxPosition, Mathf.Pow(boxAppearingTimer, 5f));
            } else {
                boxWithReward.gameObject.transform.position = Vector3.Lerp(endBoxPosition, startBoxPosition, Mathf.Pow(boxAppearingTimer, 3f));
            }
            
            // Snaps to the exact end point, because the last step overshoots 1.
            if (boxAppearingTimer > 1f) {
                boxAppearingTimer = -1f;
                boxWithReward.gameObject.transform.position = isRewardAvailable ? endBoxPosition : startBoxPosition;
                giftCollider.enabled = true;
            }
        }

        if (doorTimer > -1f) {
            doorTimer += Time.deltaTime;
            // ToggleDoor has already flipped isDoorOpened, so it names the target state. Opening
            // starts slowly (power 3) and closing starts fast (power 0.3).
            door.transform.position = Vector3.Lerp(startDoorPosition, endDoorPosition, Mathf.Pow(doorTimer, isDoorOpened ? 3f : 0.3f));
            if (doorTimer > 1f) {
                doorTimer = -1f;
                door.transform.position = endDoorPosition;
                RG.sound.StopSound(SoundTypes.SoundType.GarageDoorMoving);
                RG.sound.PlaySound(isDoorOpened ? SoundTypes.SoundType.GarageDoorEnd1 : SoundTypes.SoundType.GarageDoorEnd2);
            }
        }

        // Door hover is checked before gift hover and only while the door is closed. A cursor
        // tinted Color.clear is treated as hidden and keeps its tint.
        if (!isDoorOpened && doorCollider.OverlapPoint(GameManager.instance.cursor.transform.position)) {
            GameManager.lm.cursorController.cursorView.SetPointSprite();
            // The usable zone is the inside line moved 45 units down, so the door can be opened
            // from just outside the garage.
            bool isInActiveZone = characterPos.y > doorPosition - 45 - characterPos.x * 0.5f;
            if (GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color != Color.clear) {
                GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color = isInActiveZone && !isDoorLocked ? Color.white : Color.gray;
            }
            if (isInActiveZone && !isDoorLocked && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action)) {
                StartCoroutine(ToggleDoor());
            }
        } else if (isRewardAvailable && boxAppearingTimer == -1f && giftCollider.OverlapPoint(GameManager.instance.cursor.transform.position)) {
            GameManager.lm.cursorController.cursorView.SetPointSprite();
            // A squared distance under 1500 means the character is within about 38.7 units of the
            // gift.
            bool isInRewardZone = (characterPos - giftCollider.gameObject.transform.position).sqrMagnitude < 1500;
            if (GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color != Color.clear) {
                GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color = isInRewardZone ? Color.white : Color.gray;
            }
            if (isInRewardZone && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action)) {
                // The flag is cleared before the coroutine starts, so a second press cannot claim
                // the same reward again.
                isRewardAvailable = false;
                GameManager.lm.isSprayLockedForTheUpdates = 1;
                StartCoroutine(GetReward());
            }
        } else if(!GameManager.lm.cursorController.cursorView.IsTakeSprite()) {
            GameManager.lm.cursorController.cursorView.SetDefaultSprite();
        }
    }

    private IEnumerator ToggleDoor() {
        RG.sound.PlaySound(SoundTypes.SoundType.GarageDoorMoving);
        
        doorTimer = 0f;
        // The door starts from wherever it is now, so a toggle during a slide carries on from that
        // spot.
        startDoorPosition = door.transform.position;
        
        // The target is chosen before the flag flips: the world origin when closing, 70 units up
        // when opening.
        endDoorPosition = isDoorOpened ? Vector3.zero : Vector3.zero + Vector3.up * 70f;
        isDoorOpened = !isDoorOpened;
        GameManager.lm.cursorController.cursorView.SetDefaultSprite();

        if (isDoorOpened) {
            LevelManager.levelIsNotLoaded = false;
        }
        
        // The collider is hidden 0.5 s after opening and shown again almost at once after closing.
        yield return new WaitForSeconds(isDoorOpened ? 0.5f : 0.0001f);
        doorCollider.gameObject.SetActive(!isDoorOpened);
    }

    /// <summary>
    /// The waits add up to about 5.8 s from the press to the box's idle trigger. The door is locked
    /// and closed first, so the player cannot leave while the reward plays out.
    /// </summary>
    private IEnumerator GetReward() {
        LevelManager.levelIsNotLoaded = true;
        boxWithReward.SetTrigger("open");
        RG.sound.PlaySound(SoundTypes.SoundType.GetItem2);

        currentPack++;
        if (isDoorOpened) {
            StartCoroutine(ToggleDoor());
        }
        
        clearedSignGarageGo.SetActive(false);

        isDoorLocked = true;
        
        yield return new WaitForSeconds(0.35f);
        
        BonusType bonusReward = currentGaragePackModel.bonusReward;
        
        // Every BonusType goes through the default branch. It spawns one mini bonus that moves by
        // a random relative offset: x is 15–34 and y is 15–24 (the integer Range excludes its
        // maximum), each with a random sign.
        switch (bonusReward) {
            default: {
                GameObject bonusGo = Instantiate(bonusMiniPrefab, giftCollider.gameObject.transform.position, Quaternion.identity);
                BonusMiniController bonusController = bonusGo.GetComponent<BonusMiniController>();
                bonusController.movingController.enabled = true;
                bonusController.movingController.endPosition = new Vector3(UnityEngine.Random.Range(15,35) * (UnityEngine.Random.value > 0.5f ? -1 : 1), UnityEngine.Random.Range(15,25) * (UnityEngine.Random.value > 0.5f ? -1 : 1));
                bonusController.movingController.duration = 0.2f;
                bonusController.movingController.curveValue = 20f;
                bonusController.movingController.isRelative = true;
                bonusController.spriteRenderer.sprite = bonusMiniSprite;
                bonusController.spriteRenderer.sortingOrder = 1034;
                bonusController.bonusType = currentGaragePackModel.bonusReward;
                bonusController.gameObject.transform.parent = gameObject.transform;
                break;
            }
        }
        
        yield return new WaitForSeconds(1.10f);
        
        RG.sound.PlaySound(SoundTypes.SoundType.GetMoneyFromBox);
        // The cash goes both to the slot's balance and to the lifetime counter. Index 0 is the
        // pack AddItemsToClean spawned from, and it moves to the beaten list.
        RG.data.currentSaveSlot.freshCash += currentGaragePackModel.freshCashReward;
        RG.data.css.countOfCollectedFreshCash += currentGaragePackModel.freshCashReward;
        RG.data.css.beatenGaragePacks.Add(RG.data.css.availableGaragePacks[0]);
        RG.data.css.availableGaragePacks.RemoveAt(0);
        GameManager.hud.SetBubbleText("+"+currentGaragePackModel.freshCashReward, giftCollider.gameObject.transform.position + Vector3.up * 15f);
        GameManager.hud.UpdateHudInfo();
        RG.achievements.CheckMoneyAchievements();
        RG.achievements.CheckGarageAchievements();
        
        yield return new WaitForSeconds(0.45f);

        // If another pack remains, its toys spawn and the door unlocks. Otherwise the door stays
        // locked and the level is marked beaten.
        if (RG.data.css.availableGaragePacks.Count > 0) {
            AddItemsToClean();
            isDoorLocked = false;
            GameManager.hud.UpdateHudInfo();
            GameManager.hud.ShowTips(LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "hint.new_toys"), 0, 4f);
        } else {
            GameManager.lm.isBeaten = true;
            GameManager.hud.ShowTips(LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "hint.no_new_toys"), 0, 4f);
        }

        // Saves only after all the reward data above has been changed.
        RG.data.Save("get money from reward box in garage");
        
        yield return new WaitForSeconds(2.45f);

        // With isRewardAvailable now false, a timer of 0 slides the box back off screen.
        boxAppearingTimer = 0;

        yield return new WaitForSeconds(1.45f);

        boxWithReward.SetTrigger("idle");
    }
}

[Serializable]
public class GaragePackModel {
    public GaragePackType garagePackType;
    public List<Sprite> itemToCleanSprites;
    public int freshCashReward;
    public BonusType bonusReward;
}
