/*
 * Drives the in-game heads-up display. Start subscribes to game, level, room and locale events,
 * and those handlers pick which HUD object group is visible for the current scene, refresh the
 * mission and currency text, and show the level-cleared sign. Update runs every frame: it fades
 * and spins the bonus-cleaning backdrop by the current dirt value, reveals and counts down the tip
 * box, and expires the info message. Experience is turned into a player level by a
 * growing-threshold loop, and UpdateXp compares that level with the last one seen to grant speed
 * once per new level. isBonusCleaning, set by the status handlers, is the state shared between
 * events and the per-frame fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;

public class HudManager : MonoBehaviour
{
    public SpriteRenderer dirtyToCleanLineSr;
    public Material dirtyLineMaterial;
    public List<GameObject> levelGameplayHudObjects, roomHudObjects, mapHudObjects, shopHudObjects;
    public TextMeshProUGUI textMissionObjectCount, textFreshCashAndCoins, textXp;
    public SpriteRenderer xpLineSr;

    public TextBubbleController levelUpBubble;
    public SpriteRenderer blackBackgroundForBonusCleanUp, starBackgroundForBonusCleanUp, star2BackgroundForBonusCleanUp;
    public Color baseBackgroundColor, baseStarColor;

    public GameObject clearedSignGo, clearedSignGarageGo;
    public SpriteRenderer clearedSpriteRenderer;
    public TextMeshProUGUI clearedGoHomeText;

    public SpriteRenderer toolIcon, toolModeIcon;

    public GameObject tipsGo;
    public TextMeshProUGUI tipsText;
    public string tipTextString;
    public int tipConditionToHide;
    public SpriteRenderer tipMissionGuyIconSr;
    public float tipsTimer;
    public float generalTipsTimer = 0;

    public TextMeshProUGUI debugLevelName;

    public bool isBonusCleaning;
    public float bonusBackAppearingTime;

    public TextMeshProUGUI infoMessage, debugText;
    public ActionWheel wheelOfTools;
    public TextMeshProUGUI helpInfoText;

    public GameObject arrowHintGo;

    void Start()
    {
        // Handlers are attached to GameManager events here, so GameManager, its levelManager and
        // hrManager must already exist when Start runs.
        GameManager.instance.onSceneUpdateAction += OnSceneUpdateHandler;
        GameManager.instance.levelManager.onLevelStartAction += OnLevelStartHandler;
        GameManager.instance.levelManager.sprayUpdates += UpdateToolGunSprite;
        GameManager.instance.levelManager.onLevelStatusChange += OnLevelStatusChangeHandler;
        GameManager.instance.levelManager.onLevelIsBeatenBeforeIncreasing += OnLevelIsBeatenForHudHandler;
        GameManager.hrManager.onRoomStatusChange += OnRoomStatusChangeHandler;
        LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
        // The bonus backdrop starts fully transparent, and Update fades it in from
        // bonusBackAppearingTime.
        blackBackgroundForBonusCleanUp.color = Color.clear;
        starBackgroundForBonusCleanUp.color = Color.clear;
        star2BackgroundForBonusCleanUp.color = Color.clear;

        // Runs the handlers once by hand so the XP bar, level texts and HUD groups match the
        // startup state without waiting for the first event. OnSceneUpdateHandler ignores its
        // MainMenu argument and reads the current scene itself.
        UpdateXp();
        OnLevelStartHandler();
        OnSceneUpdateHandler(GameManager.GameScene.MainMenu);
    }

    void OnLocaleChanged(UnityEngine.Localization.Locale newLocale)
    {
        // Rebuilds the text so the mission labels are fetched again in the new language.
        UpdateHudInfo();
    }

    void Update()
    {
        // The dirt value comes from levelManager during gameplay and from hrManager in other
        // scenes. At 1 the stars below are smallest and the second star is invisible.
        float currentDirtyValue = GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene ? GameManager.instance.levelManager.currentDirtyValue : GameManager.hrManager.currentDirtyValue;
        // Fading in takes 0.5 s (rate 2 per second) and fading out takes 0.2 s (rate 5), clamped
        // to 0..1. For example, 0.3 s after bonus mode ends from full, the value is 1 - 1.5, which
        // clamps to 0.
        bonusBackAppearingTime += Time.deltaTime * (isBonusCleaning ? 2f : -5f);
        bonusBackAppearingTime = Mathf.Clamp01(bonusBackAppearingTime);
        blackBackgroundForBonusCleanUp.color = Color.Lerp(Color.clear, baseBackgroundColor, bonusBackAppearingTime);
        starBackgroundForBonusCleanUp.color = Color.Lerp(Color.clear, baseStarColor, bonusBackAppearingTime);
        star2BackgroundForBonusCleanUp.color = Color.Lerp(Color.clear, baseStarColor * 2f, bonusBackAppearingTime * 1f * (1f - currentDirtyValue));
        starBackgroundForBonusCleanUp.transform.rotation = Quaternion.Euler(0f, 0f, -currentDirtyValue * 45f + Time.time * 15f);
        star2BackgroundForBonusCleanUp.transform.rotation = Quaternion.Euler(0f, 0f, -currentDirtyValue * 35f + 49f + Time.time * 14f);
        // With dirt 0.5, the first star scales to 0.05 × 0.665 ≈ 0.033 and the second to 0.04 ×
        // 0.575 = 0.023.
        starBackgroundForBonusCleanUp.transform.localScale = new Vector3(0.05f, 0.05f, 1f) * (0.33f + 0.67f * (1f - currentDirtyValue));
        star2BackgroundForBonusCleanUp.transform.localScale = new Vector3(0.04f, 0.04f, 1f) * (0.15f + 0.85f * (1f - currentDirtyValue));

        if(tipsGo.activeSelf)
        {
            // This timer drives the letter reveal whatever the hide condition is. Only tipsTimer
            // decides when the tip closes.
            generalTipsTimer += Time.deltaTime;
            // Condition 0 counts down all the time. Condition 1 counts down only while the level
            // is in RoomWashing and not in main washing mode. Any other value never counts down,
            // so the tip stays until HideTips is called.
            if (tipConditionToHide == 0)
            {
                tipsTimer -= Time.deltaTime;
            } else
            if(tipConditionToHide == 1 && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing && !RG.gm.levelManager.isWashingMainMode)
            {
                tipsTimer -= Time.deltaTime;
            }
            // Reveals 50 characters per second, so after 0.3 s, 15 characters are visible.
            tipsText.maxVisibleCharacters = Mathf.FloorToInt(generalTipsTimer * 50);
            if (tipsTimer < 0) HideTips();
        }

        InfoMessageUpdate();
        
    }

    public void UpdateHelpInfo(bool isHidden = true)
    {
        StartCoroutine(UpdateHelpInfoCoroutine(isHidden));
    }

    IEnumerator UpdateHelpInfoCoroutine(bool isHidden)
    {
        // The text is set 0.05 s after the call. Overlapping calls each apply their own value when
        // their wait ends.
        yield return new WaitForSeconds(0.05f);

        if(isHidden)
        {
            helpInfoText.text = "";
        }else
        {
            helpInfoText.text =  RG.Trns("ui.hint.zenmode");
        }
    }

    /// <summary>
    /// Builds a rich-text block of up to three lines: cleaned items as x/y with a percentage, the
    /// grain count, and bags. A finished goal is wrapped in a colour tag. Each section is skipped
    /// when its total is zero, so a level with none of them returns an empty string.
    /// </summary>
    public string GetMissions(bool forEndLevelStatistic = false)
    {
        string result = "";

        Vector2Int levelItems = GameManager.instance.levelManager.GetCountOfItemCleanedAndAll();
        if (levelItems.y != 0)
        {
            string cleanedLabel = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.missions.cleaned");
            if (levelItems.x == levelItems.y)
            {
                // For 3 of 4 items cleaned, the line reads "label: 3/4 (75%)", using Round(100 × 3
                // / 4) = 75.
                result = "<color=#6bd364>" + cleanedLabel + ": " + levelItems.x + "/" + levelItems.y + " (" + (Mathf.Round(100f * levelItems.x / levelItems.y) + "%)</color>");
            } else result = cleanedLabel + ": " + levelItems.x + "/" + levelItems.y + " (" + (Mathf.Round(100f * levelItems.x / levelItems.y) + "%)");
        }

        if (GameManager.instance.levelManager.hasCrumbs)
        {
            // During play this shows the count of leafControllers, coloured only when it is zero.
            // For end-of-level statistics it shows leafClearedCount, always coloured.
            int leafCollectedIconCount = GameManager.instance.levelManager.leafManager.leafControllers.Count;
            if (forEndLevelStatistic)
            {
                leafCollectedIconCount = GameManager.instance.levelManager.leafManager.leafClearedCount;
            }
            // The line break is added only when an items line comes before it.
            result += (levelItems.y == 0 ? "" : "\n");
            string grainLabel = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.missions.grain");
            if (leafCollectedIconCount == 0 | forEndLevelStatistic)
            {
                result += "<color=#6bd364>" + grainLabel + ": " + leafCollectedIconCount +"</color>";
            }
            else result += grainLabel + ": " + leafCollectedIconCount;
        }

        Vector2 bagsLevelActivePerAll = GameManager.lm.leafManager.countOfBagsOnLevelAndDone;
        if (bagsLevelActivePerAll.y > 0)
        {
            result += "\n";
            string bagsLabel = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.missions.bags");
            // The bags line is coloured once x reaches or passes y.
            if (bagsLevelActivePerAll.x >= bagsLevelActivePerAll.y)
            {
                result += "<color=#6bd364>" + bagsLabel + ": " + bagsLevelActivePerAll.x + "/" + bagsLevelActivePerAll.y + "</color>";
            }
            else result += bagsLabel + ": " + bagsLevelActivePerAll.x + "/" + bagsLevelActivePerAll.y;
        }

        return result;
    }

    public void UpdateHudInfo()
    {
        if (GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene)
        {
            // While the cleared sign is shown, the mission block is blanked.
            textMissionObjectCount.text = clearedSignGo.activeSelf ? "" : GetMissions();

        }
        // Currency is refreshed in every scene, not only in gameplay.
        textFreshCashAndCoins.text = RG.data.currentSaveSlot.freshCash.ToString() + "\n" + RG.data.currentSaveSlot.coins.ToString();
    }

    public void OnSceneUpdateHandler(GameManager.GameScene previousGameScene)
    {
        // Every group is hidden first, then only the group for the current scene is turned on.
        // Scenes without a case, such as MainMenu, leave every group off. The map and shop lists
        // may be null and are then skipped, but the level and room lists must be assigned.
        clearedSignGo.SetActive(false);
        clearedSignGarageGo.SetActive(false);
        blackBackgroundForBonusCleanUp.color = Color.clear;
        star2BackgroundForBonusCleanUp.color = Color.clear;
        starBackgroundForBonusCleanUp.color = Color.clear;

        levelGameplayHudObjects.ForEach((GameObject o) => o.SetActive(false));
        roomHudObjects.ForEach((GameObject o) => o.SetActive(false));
        mapHudObjects?.ForEach((GameObject o) => o.SetActive(false));
        shopHudObjects?.ForEach((GameObject o) => o.SetActive(false));

        switch (GameManager.instance.currentGameScene)
        {
            case GameManager.GameScene.TheHomeRoomScene:
                roomHudObjects.ForEach((GameObject o) => o.SetActive(true));
                break;
            case GameManager.GameScene.LevelGameplayScene:
                levelGameplayHudObjects.ForEach((GameObject o) => o.SetActive(true));
                break;
            case GameManager.GameScene.MissionMap:
                mapHudObjects?.ForEach((GameObject o) => o.SetActive(true));
                break;
            case GameManager.GameScene.Shop:
                shopHudObjects?.ForEach((GameObject o) => o.SetActive(true));
                break;
        }
    }

    public void OnToolUpdate()
    {
        toolIcon.sprite = GameManager.spriteCollections.toolSprites[(int)ToolTypes.tool];
    }

    public void OnStartSpray(bool isMain)
    {
        // Mode sprites are stored two per tool, main then alternate. For example, tool 3 in
        // alternate mode uses index 7.
        toolModeIcon.sprite = GameManager.spriteCollections.toolModeSprites[(int)ToolTypes.tool * 2 + (isMain ? 0 : 1)];
    }

    /// <summary>
    /// This is the X scale of the XP bar when progress is 1.
    /// </summary>
    public float lineScaleMax = 0.05709566f;
    int prevLevelMax = 1;
    bool isSavedLevelApplied;
    public void UpdateXp()
    {
        Vector2 level = GetPlayerLevel();
        if(!isSavedLevelApplied && GameManager.character)
        {
            // the levels of the loaded save give their speed without a level-up's sound and bubble
            isSavedLevelApplied = true;
            // On the first call with a character present, the saved level is applied silently.
            // Going from prevLevelMax 1 to level 4 adds 5.5 × 3 = 16.5 speed without calling
            // OnLevelInc.
            GameManager.character.moveSpeed += 5.5f * (level.x - prevLevelMax);
            prevLevelMax = Mathf.RoundToInt(level.x);
        }
        // Each level above the last one seen calls OnLevelInc once, so a jump of two levels plays
        // two level-ups. With no character, GetPlayerLevel returns level 1 and nothing happens.
        while(prevLevelMax < level.x)
        {
            prevLevelMax++;
            OnLevelInc();
        }
        // Bar width is lineScaleMax × progress, while the Y scale is kept.
        xpLineSr.transform.localScale = new Vector3(lineScaleMax * level.y, xpLineSr.transform.localScale.y, 1);
        textXp.text = "L" + level.x;
    }

    /// <summary>
    /// Resets the reveal to zero characters and restarts both timers. conditionToHide picks the
    /// countdown rule in Update, and tipTimerMax is the number of counted seconds.
    /// </summary>
    public void ShowTips(string text, int conditionToHide = 0, float tipTimerMax = 4f)
    {
        tipsGo.SetActive(true);
        tipsText.text = text;

        tipsText.maxVisibleCharacters = 0;
        tipConditionToHide = conditionToHide;
        LevelType activeLevel = RG.gm.currentLevelType;
        // When several level models match, the last one wins. With no match, the previous icon
        // stays.
        GameManager.instance.levelTypes.levels.ForEach((LevelModel level) => { if (level.levelType == activeLevel) { tipMissionGuyIconSr.sprite = level.missionGuy; } } );

        tipsTimer = tipTimerMax;
        generalTipsTimer = 0f;
    }

    public void ShowArrowHint(Vector2 position, float zRotation = 0f)
    {
        arrowHintGo.transform.position = position;
        arrowHintGo.transform.rotation = Quaternion.Euler(0, 0, zRotation);
        arrowHintGo.SetActive(true);
    }

    public void SetBubbleText(string text, Vector2 position)
    {
        levelUpBubble.transform.position = position;
        levelUpBubble.ShowText(text);
    }

    public void HideUiMoneyAndTool()
    {
        // levelGameplayHudObjects must have at least seven entries, because entries 0, 1, 2 and 6
        // are hidden here.
        levelGameplayHudObjects[0].SetActive(false);
        levelGameplayHudObjects[1].SetActive(false);
        levelGameplayHudObjects[2].SetActive(false);
        levelGameplayHudObjects[6].SetActive(false);
    }

    public void HideTips()
    {
        // Hiding tips also hides the arrow hint shown with them.
        if (arrowHintGo.activeSelf) arrowHintGo.SetActive(false);
        if (tipsGo.activeSelf) tipsGo.SetActive(false);
    }

    public void SendInfoMessage(string message)
    {
        infoMessage.text = message;
        infoMessageTimer = 4f;
    }

    float infoMessageTimer = 0f;
    private void InfoMessageUpdate()
    {
        // The timer runs only while there is text. Once it drops below 0 the text is cleared,
        // which also stops the countdown.
        if(infoMessage.text.Length > 0)
        {
            infoMessageTimer -= Time.deltaTime;
            if(infoMessageTimer < 0)
            {
                infoMessage.text = "";
            }

        }
    }

    void OnLevelIsBeatenForHudHandler()
    {
        LevelType currentLevel = GameManager.instance.currentLevelType;
        string stringGamepadPS = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.gamepad.options");
        string stringGamepadXb = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.gamepad.menu");
        stringGamepadXb = "<sprite=6>";
        string stringKeyboard = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.keyboard.space");

        // The go-home prompt names the control for the current input device. Pads for which
        // IsGamepadPS is true get the options text, other pads get the inline sprite tag, and the
        // keyboard gets the space text.
        string sprites = RG.input.IsGamepadMode() ? (RG.input.IsGamepadPS() ? stringGamepadPS : stringGamepadXb) : stringKeyboard;
        clearedGoHomeText.text = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.esc_to_home", arguments: sprites);
        if(currentLevel == LevelType.IntroDoor)
        {
            clearedGoHomeText.text = LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", "ui.go_to_door");
        }

        if (currentLevel == LevelType.Garage)
        {
            //show the garage sign instead
            clearedSignGarageGo.SetActive(true);
            // Garage returns before UpdateHudInfo and before the sprite is repositioned, so the
            // mission text is left as it was.
            return;

        } else clearedSignGo.SetActive(true);
        // The sign is already active at this point, so UpdateHudInfo blanks the mission text.
        UpdateHudInfo();
        clearedSpriteRenderer.transform.localPosition = new Vector3(0f, 21f);
    }

    /// <summary>
    /// Returns three strings. The first is cash and coins on two lines, or empty when the level
    /// gives no fresh cash. The second is an extra line chosen by selectedBranchAndIndex. The third
    /// is "show" when there is cash. The current level type must be present in levelTypes.levels.
    /// </summary>
    public List<string> GetRewardData(LevelType currentLevel)
    {
        List<string> result = new List<string>();
        LevelModel currentLevelModel = GameManager.instance.levelTypes.levels.Find(lm => lm.levelType == currentLevel);
        result.Add(currentLevelModel.missionFreshCash > 0 ? currentLevelModel.missionFreshCash.ToString() + "\n" + currentLevelModel.missionCoins.ToString() : "");
        result.Add("");//sec line
        result.Add(currentLevelModel.missionFreshCash > 0 ? "show" : "");
        // Only branch 0 with index 0, 1 or 2 fills the second entry, and every other choice leaves
        // it empty.
        if (RG.gm.selectedBranchAndIndex.x == 0)
        {
            if (RG.gm.selectedBranchAndIndex.y == 0)
            {
                result[1] = RG.Trns("mission.lofi") ?? "";
            }
            else if (RG.gm.selectedBranchAndIndex.y == 1)
            {
                result[1] = "\n\n" + RG.Trns("popup.reward_shop");
            }
            else if (RG.gm.selectedBranchAndIndex.y == 2)
            {
                result[1] = RG.Trns("mission.media") ?? "";
            }
        }

        return result;
    }

    void OnLevelStatusChangeHandler(LevelStatusType levelStatusType)
    {
        // isBonusCleaning is read by Update each frame to fade the backdrop in or out.
        isBonusCleaning = levelStatusType == LevelStatusType.BonusMode;
    }

    void OnRoomStatusChangeHandler(RoomStatusType roomStatusType, RoomStatusType previousRoomStatusType)
    {
        isBonusCleaning = roomStatusType == RoomStatusType.BonusMode;
    }

    void OnLevelInc()
    {
        GameManager.character.moveSpeed += 5.5f;
        RG.sound.PlaySound(SoundTypes.SoundType.LevelUp, 1f);
        SetBubbleText(RG.Trns("bubble.speed_up"), GameManager.character.transform.position + Vector3.up * 6 + Vector3.right * 20);
    }

    /// <summary>
    /// Each level costs levelMultIncreaser times the one before, starting at levelFirstExp. With a
    /// first cost of 100, a multiplier of 1.5 and 300 exp: 300 &gt; 100 leaves 200 at level 2 with
    /// the next cost 150; 200 &gt; 150 leaves 50 at level 3 with the next cost 225; progress is 50
    /// / 225 ≈ 0.22. Exp exactly at a threshold stays on the lower level with progress 1.
    /// </summary>
    Vector2 GetPlayerLevel()
    {
        Vector2 retVector = new Vector2(1f, 0f);// (level, progress between 0-1)
        if (!GameManager.character) return retVector;

        float expLeft = RG.data.css.exp;
        float expToPass = GameManager.balance.levelFirstExp;
        int counter = 0;

        while (expLeft > expToPass)
        {
            expLeft -= expToPass;
            expToPass = expToPass * GameManager.balance.levelMultIncreaser;
            retVector.x++;
            counter++;
            // Stops after about a thousand passes and logs a warning, so a huge exp value cannot
            // loop forever.
            if (counter > 1000)
            {
                Debug.LogWarning("whaaaa, exp is so big");
                break;
            }
        }
        retVector.y = expLeft / expToPass;//progress

        return retVector;
    }


    void UpdateToolGunSprite()
    {
    }

    void OnLevelStartHandler()
    {
        HideTips();
        UpdateHudInfo();
        UpdateToolGunSprite();

        // The key is built from the lowercased level type name, for example "level.garage.name"
        // for Garage.
        debugLevelName.text = RG.Trns("level." + RG.gm.currentLevelType.ToString().ToLower() + ".name");
    }


}
