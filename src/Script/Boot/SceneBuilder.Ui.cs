/*
 * Each Build method creates a root component, most of them inactive, hangs its sprites and texts
 * on child objects at fixed offsets and stores every part in the manager's fields. Button
 * assembles the one button shape that menus and popups share, and PopupButton only sets a flag on
 * it. Prefab passes a root to EngineLoop.MarkAsPrefab and returns that same root, which is how the
 * text sign, the transition cell and the fire of the tools builder become the templates that other
 * code instantiates.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The screens of the scene: HUD, main menu, popup, screen transition, and the prefabs they instantiate.
public static partial class SceneBuilder
{
    /// <summary>
    /// Returns its argument unchanged, so a call can sit inside a chain, as in
    /// Prefab(Go("TransitionCell")).AddComponent&lt;TransitionController&gt;().
    /// </summary>
    static GameObject Prefab(GameObject root)
    {
        EngineLoop.MarkAsPrefab(root);
        return root;
    }

    /// <summary>
    /// The money, tool, tool mode, missions, dirty line and xp widgets each get a holder object,
    /// and the screen lists below hold those holders rather than their texts; the debug texts go
    /// under a Holder inside debugPanel, not under the Hud.
    /// </summary>
    static HudManager BuildHud(Transform debugPanel)
    {
        HudManager hud = Add<HudManager>("Hud", active: false);
        Transform t = hud.transform;

        GameObject money = Go("Money", t, 160f, 95f);
        hud.textFreshCashAndCoins = Text("MoneyText", money.transform);
        GameObject tool = Go("Tool", t, -170f, -90f);
        hud.toolIcon = Sr("ToolIcon", tool.transform, null);
        GameObject toolMode = Go("ToolMode", t, -145f, -90f);
        hud.toolModeIcon = Sr("ToolModeIcon", toolMode.transform, Blank(12, 12));
        GameObject missions = Go("Missions", t, -150f, 95f);
        hud.textMissionObjectCount = Text("MissionText", missions.transform);
        GameObject dirtyLine = Go("DirtyLine", t, 0f, 100f);
        hud.dirtyToCleanLineSr = Sr("DirtyLineSr", dirtyLine.transform, Blank(100, 4));
        hud.dirtyLineMaterial = NewMaterial();
        // The line draws with the material kept in dirtyLineMaterial itself, because it is set as
        // sharedMaterial, so changes made to that field reach this renderer without Unity making a
        // per-renderer copy.
        hud.dirtyToCleanLineSr.sharedMaterial = hud.dirtyLineMaterial;
        hud.infoMessage = Text("InfoMessage", t, "", 0f, -80f);
        GameObject xp = Go("Xp", t, 120f, 95f);
        hud.textXp = Text("XpText", xp.transform);
        hud.xpLineSr = Sr("XpLine", xp.transform, Blank(1, 2), 10f, 0f);

        // HideUiMoneyAndTool hides 0, 1, 2 and 6
        hud.levelGameplayHudObjects = new List<GameObject> { money, tool, toolMode, missions, dirtyLine, hud.infoMessage.gameObject, xp };
        // One holder can sit in several lists: the room shows money and xp, the map and the shop
        // show only money, and the level uses every holder plus the info message.
        hud.roomHudObjects = new List<GameObject> { money, xp };
        hud.mapHudObjects = new List<GameObject> { money };
        hud.shopHudObjects = new List<GameObject> { money };

        // Starts inactive, and its text is made as a child of the bubble.
        hud.levelUpBubble = Add<TextBubbleController>("LevelUpBubble", t, active: false);
        hud.levelUpBubble.text = Text("BubbleText", hud.levelUpBubble.transform);
        hud.levelUpBubble.doNotDestroy = true;

        hud.blackBackgroundForBonusCleanUp = Sr("BonusBackground", t, Blank(384, 216));
        hud.starBackgroundForBonusCleanUp = Sr("BonusStar", t, Blank(64, 64));
        hud.star2BackgroundForBonusCleanUp = Sr("BonusStar2", t, Blank(64, 64));
        // The bonus clean-up colors are black at 80% opacity for the backdrop and white at 25% for
        // the stars.
        hud.baseBackgroundColor = new Color(0f, 0f, 0f, 0.8f);
        hud.baseStarColor = new Color(1f, 1f, 1f, 0.25f);

        // Both cleared signs start hidden at y 40, and only the plain one gets a sprite and a
        // go-home text.
        hud.clearedSignGo = Go("ClearedSign", t, 0f, 40f, false);
        hud.clearedSpriteRenderer = Sr("ClearedSprite", hud.clearedSignGo.transform, Blank(120, 30), 0f, 21f);
        hud.clearedGoHomeText = Text("GoHomeText", hud.clearedSignGo.transform, "", 0f, 0f);
        hud.clearedSignGarageGo = Go("ClearedSignGarage", t, 0f, 40f, false);

        hud.tipsGo = Go("Tips", t, 0f, -70f, false);
        hud.tipsText = Text("TipsText", hud.tipsGo.transform, "", 10f, 0f);
        hud.tipMissionGuyIconSr = Sr("MissionGuy", hud.tipsGo.transform, null, -150f, 0f);

        hud.helpInfoText = Text("HelpInfo", t, "", 0f, -100f);
        hud.arrowHintGo = Sr("ArrowHint", t, Blank(16, 16), 0f, 0f, false).gameObject;

        // The level name and the debug text, 10 units below it, hang under debugPanel, so the
        // inactive Hud does not hold them.
        Transform debugHolder = Go("Holder", debugPanel).transform;
        hud.debugLevelName = Text("LevelName", debugHolder);
        hud.debugText = Text("DebugText", debugHolder, "", 0f, -10f);
        return hud;
    }

    static MainMenuManager BuildMainMenu()
    {
        MainMenuManager mainMenu = Add<MainMenuManager>("MainMenu", active: false);
        mainMenu.errorText = Text("Error", mainMenu.transform, "", 0f, 30f);

        // the buttons under their manager; the settings signs are made (and localized) under SettingsObjects before
        // SetActiveGroup(0) hides it; main menu: 4 buttons from y 10 down by 20; settings: 4 rows from y 40 down by 23;
        // languages: 6 rows from 50
        GameObject buttons = Go("MainMenuButtons", mainMenu.transform);
        MenuButtons(ButtonManagerType.MainMenu, buttons, buttons, 10f);
        return mainMenu;
    }

    // A button: the root is hit-tested by the background sprite's size (90 x 16), the text sits on the scalable part.
    static ButtonController Button(string name, Transform parent, float x, float y)
    {
        // The root keeps the controller, its x in mainPositionX and the hidden slider; the
        // background, the label inside LabelHolder, the value text at x 30 and the state icon at x
        // 36 all hang on the Scallable child.
        ButtonController button = Go(name, parent, x, y).AddComponent<ButtonController>();
        GameObject scallable = Go("Scallable", button.transform);
        button.scallable = scallable;
        button.spriteRendeererBackground = Sr("Background", scallable.transform, Blank(90, 16));
        button.buttonMainText = Text("Label", Go("LabelHolder", scallable.transform).transform);
        button.settingButtonText = Text("Value", scallable.transform, "", 30f, 0f);
        button.buttonSettingStateSr = Sr("State", scallable.transform, null, 36f, 0f);
        // Three 8 by 8 sprites are kept for the setting state icon, which starts with no sprite.
        button.settingStateSprites = Blanks(3, 8, 8);
        button.slider = Sr("Slider", button.transform, Blank(72, 2), 0f, 0f, false);
        button.slide = Blank(6, 12);
        button.mainColor = Color.white;
        button.mainPositionX = x;
        return button;
    }

    /// <summary>
    /// A root with one SignText child, marked through Prefab.
    /// </summary>
    static GameObject TextSignPrefab()
    {
        GameObject sign = Go("TextSign");
        Text("SignText", sign.transform);
        return Prefab(sign);
    }

    static PopupController BuildPopup()
    {
        // The Popup root and its Content both start inactive, and contentToDisplay points at
        // Content, which holds every part made below.
        PopupController popup = Add<PopupController>("Popup", active: false);
        GameObject content = Go("Content", popup.transform, active: false);
        Transform c = content.transform;
        popup.contentToDisplay = content;

        popup.backgroundSpriteRenderer = Sr("Background", c, null);
        // 0 level stats, 1 default, 2 unused, 3 demo end, 4 yes and no, 5 exit with wishlist, 6 headline and 1 button
        popup.backgroundSprites = new List<Sprite> { Blank(220, 160), Blank(200, 150), Blank(200, 150), Blank(220, 160), Blank(200, 90), Blank(200, 110), Blank(200, 150) };
        // The default background, at index 1, shows until another one is picked.
        popup.backgroundSpriteRenderer.sprite = popup.backgroundSprites[1];
        popup.textFieldHeader = Text("Header", c, "", 0f, 60f);
        // The header's rect is fixed at 178 by 20.
        popup.textFieldHeader.GetComponent<RectTransform>().sizeDelta = new Vector2(178f, 20f);
        popup.popupMiniQuestionText = Text("Question", c, "", 0f, 40f);
        popup.demoEndText = Text("DemoEnd", c, "", 0f, 20f);
        popup.demoEndAltText2 = Text("DemoEndAlt", c, "", 0f, 0f);
        popup.levelDoneText = Text("LevelDone", c, "", 0f, 20f);

        popup.statRewardPanel = Go("StatRewardPanel", c, 0f, -30f, false);
        popup.levelDoneCoinsRewardText = Text("CoinsReward", popup.statRewardPanel.transform, "", 20f, 0f);
        popup.levelDoneRewardAltText = Text("AltReward", popup.statRewardPanel.transform, "", -40f, 0f);
        popup.moneyCoinsGo = Sr("MoneyCoins", popup.statRewardPanel.transform, Blank(10, 20), 0f, 0f).gameObject;

        // Yes / No stand side by side (SetYesNoButtons puts them at y 20), OK alone below (y -66)
        popup.ButtonYes = PopupButton("ButtonYes", c, -50f, -66f);
        popup.ButtonNo = PopupButton("ButtonNo", c, 50f, -66f);
        popup.ButtonOk = PopupButton("ButtonOk", c, 0f, -66f);
        popup.wishlistButtonOnEnd = PopupButton("WishlistOnEnd", c, 50f, -88f);
        popup.wishlistButtonOnExit = PopupButton("WishlistOnExit", c, 0f, -10f);

        popup.textCredits = Go("Credits", c, 0f, 0f, false);
        // The credits object gets a ScrollRect and one child text with the closing line.
        popup.scrollRectCredits = popup.textCredits.AddComponent<ScrollRect>();
        Text("CreditsText", popup.textCredits.transform, "Moldwasher\n\nThank you for playing!");

        popup.controlKeyboard = Go("ControlKeyboard", c, 0f, 0f, false);
        popup.controlKeyboardText = Text("KeyboardText", popup.controlKeyboard.transform);
        popup.controlXbox = Go("ControlXbox", c, 0f, 0f, false);
        popup.controlPs = Go("ControlPs", c, 0f, 0f, false);
        popup.buttonsXboxTexts = new List<TextMeshProUGUI>();
        popup.buttonsPsTexts = new List<TextMeshProUGUI>();
        // Indices 0 to 4 fill the left column at x -80 and 5 to 9 the right one at x 80, with rows
        // stepping down 18 from y 40: i 7 gives x 80 and y 40 - 2 * 18 = 4; the Xbox and
        // PlayStation texts share these positions.
        for (int i = 0; i < 10; i++)
        {
            float x = i < 5 ? -80f : 80f;
            float y = 40f - i % 5 * 18f;
            popup.buttonsXboxTexts.Add(Text("XboxText" + i, popup.controlXbox.transform, "", x, y));
            popup.buttonsPsTexts.Add(Text("PsText" + i, popup.controlPs.transform, "", x, y));
        }

        return popup;
    }

    /// <summary>
    /// The same button as Button, flagged as a popup button.
    /// </summary>
    static ButtonController PopupButton(string name, Transform parent, float x, float y)
    {
        ButtonController button = Button(name, parent, x, y);
        button.isPopupButton = true;
        return button;
    }

    static ScreenTransitionController BuildScreenTransition()
    {
        // The only root here made without active: false.
        ScreenTransitionController transition = Add<ScreenTransitionController>("ScreenTransition");
        // A 24 by 24 cell with a TransitionController, marked through Prefab and stored as
        // cellPrefub.
        TransitionController cell = Prefab(Go("TransitionCell")).AddComponent<TransitionController>();
        cell.spriteRenderer = cell.gameObject.AddComponent<SpriteRenderer>();
        cell.spriteRenderer.sprite = Blank(24, 24);
        transition.cellPrefub = cell.gameObject;
        // An opaque orange-yellow, kept in mapColor.
        transition.mapColor = new Color(0.97f, 0.78f, 0.33f, 1f);
        return transition;
    }
}
