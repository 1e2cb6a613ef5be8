/// <summary>
/// Builds and drives a keyboard/gamepad-navigable button menu for one of three contexts: the main
/// menu, the home room pause menu or the level pause menu. Start picks a builder from
/// buttonManagerType, and each builder fills `buttons` with three groups in a fixed order: 0 the
/// context's menu, 1 a settings grid, 2 a language list. SetActiveGroup shows one group, hides the
/// rest and picks a default selection, and Update then moves the selection each frame through
/// neighbour links or list order. Settings changes raise isDirtySettings, and the settings back
/// button saves when it is set.
/// </summary>
public class ButtonManager : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject buttonPrefab;

    public UnityEngine.GameObject textSignPrefab;

    public UnityEngine.GameObject buttonsParent;

    public UnityEngine.GameObject settingsObjects;

    /// <summary>
    /// Chooses which builder Start calls; MainMenu additionally depends on the main menu manager
    /// having no error message.
    /// </summary>
    public ButtonManagerType buttonManagerType;

    /// <summary>
    /// Outer list is indexed by group, as SetActiveGroup and Back expect: 0 is the context menu, 1
    /// is settings and 2 is languages. Every builder adds them in that order.
    /// </summary>
    public System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> buttons;

    /// <summary>
    /// Index of the group last passed to SetActiveGroup. Update uses it to detect the settings
    /// group, and Back uses it to decide between leaving a submenu and closing the menu.
    /// </summary>
    public int currentActiveButtonGroupIndex;

    /// <summary>
    /// Invoked by each context's settings button when the settings group opens.
    /// </summary>
    public System.Action onSettingsOpen;

    /// <summary>
    /// Invoked by Back whenever it returns from group 1 or 2 to group 0.
    /// </summary>
    public System.Action onSettingsBack;

    /// <summary>
    /// Assigned only by GetLevelRoomButtons, pointing at the "home" button.
    /// </summary>
    public ButtonController customButtonGoToHome;

    /// <summary>
    /// Assigned only by GetLevelRoomButtons, pointing at the "abort" button.
    /// </summary>
    public ButtonController customButtonAbort;

    /// <summary>
    /// Set by every settings change and by language selection, cleared when group 1 opens from
    /// anywhere but group 2, and read by the settings back button to decide whether to save.
    /// </summary>
    public bool isDirtySettings;

    /// <summary>
    /// The list Update navigates. It is null before the first SetActiveGroup call and after
    /// SetActiveGroup(-1), and Update returns early in that case.
    /// </summary>
    private System.Collections.Generic.List<ButtonController> selectedButtonGroup;

    /// <summary>
    /// Head of the gameplay column (the language button). It is selected by default when the
    /// settings group opens with nothing selected, and the settings back button's Down link leads
    /// to it.
    /// </summary>
    private ButtonController firstSettingsButton;

    /// <summary>
    /// Kept so Update can tell when the zen mode row is selected in the settings group.
    /// </summary>
    private ButtonController zenModeButton;

    /// <summary>
    /// The default -1 is read as 0 by SetActiveGroup's default layout, while the settings and
    /// language layouts use the raw value.
    /// </summary>
    public float firstButtonYPosition = -1f;

    /// <summary>
    /// Vertical spacing per row. With the default -1, SetActiveGroup's fallback layout uses 0, but
    /// GetSettingsButtons and GetLanguageButtons multiply by it directly.
    /// </summary>
    public float offsetBetweenButtons = -1f;

    /// <summary>
    /// Extra vertical shift applied to every settings button and column sign.
    /// </summary>
    public float settingsButtonsYOffset = -1f;

    /// <summary>
    /// Builds the groups once per scene load and activates group 0, so the context menu is shown
    /// first.
    /// </summary>
    private void Start()
    {
        switch (buttonManagerType)
        {
            case ButtonManagerType.MainMenu:
            {
                // With an error message present, nothing is built and no group is activated.
                // `buttons` is then left as it was, and Update finds no group to navigate.
                if (RG.gm.mainMenuManager.errorMessage.Length == 0)
                {
                    buttons = GetMenuButtons();
                    // Button texts are refreshed before the group is shown, so the first layout
                    // uses the final labels.
                    RG.gm.mainMenuManager.UpdateMainMenuButtonsTexts();
                    SetActiveGroup(0);
                }
                break;
            }
            case ButtonManagerType.LevelRoom:
                // The level and home room builders fall through to the shared SetActiveGroup(0)
                // below.
                buttons = GetLevelRoomButtons();
                break;
            case ButtonManagerType.HomeRoom:
                buttons = GetHomeRoomButtons();
                break;
        }

        // MainMenu already activated its group inside the switch, and only when building
        // succeeded.
        if (buttonManagerType != ButtonManagerType.MainMenu)
        {
            SetActiveGroup(0);
        }
    }

    /// <summary>
    /// Runs the per-frame navigation. A horizontal press first tries to move to a left or right
    /// neighbour. When no neighbour exists, it is passed to the selected button as a right or left
    /// action, as long as there is no vertical input. Vertical input follows the up and down links,
    /// or steps through list order when no link exists. The Back button is handled last.
    /// </summary>
    private void Update()
    {
        // Navigation is suspended while a popup is open or during a transaction block, and when
        // there is no active group.
        if (selectedButtonGroup is null || selectedButtonGroup.Count == 0 || GameManager.isPopupOpened || GameManager.isTransactionBlock)
        {
            return;
        }

        // A positive vertical value means down here, matching the Down button branch below.
        float verticalInputForButtons = RG.input.GetVerticalInputForButtons();
        float horizontalInputForButtons = RG.input.GetHorizontalInputForButtons();

        // In the settings group, help info is updated with false while the visible zen mode row is
        // selected, and with the default argument otherwise.
        if (currentActiveButtonGroupIndex == 1 && zenModeButton.isSelected && zenModeButton.gameObject.activeInHierarchy)
        {
            RG.gm.hudManager.UpdateHelpInfo(false);
        }
        else
        {
            RG.gm.hudManager.UpdateHelpInfo();
        }

        ButtonController selectedButton = GetSelectedButton();
        // Moving right is skipped while Action is held. If there is no right neighbour, the input
        // falls through to the later branches, which can trigger the button's right action
        // instead.
        if (horizontalInputForButtons > 0f && selectedButton is not null && selectedButton.relatedButtonRight is not null && !RG.input.GetButton(RgInputManager.GameButtonType.Action))
        {
            // A direct neighbour that is not deactivated is selected immediately.
            if (!selectedButton.relatedButtonRight.isDeactivated)
            {
                selectedButton.isSelected = false;
                selectedButton.relatedButtonRight.isSelected = true;
            }
            else
            {
                // Follows the right-link chain past deactivated buttons for at most 20 hops. If
                // the chain ends on a deactivated button, the selection does not move.
                int searchLimit = 20;
                ButtonController nextButton = selectedButton.relatedButtonRight;
                while (searchLimit > 0 && nextButton.isDeactivated && nextButton.relatedButtonRight is not null)
                {
                    nextButton = nextButton.relatedButtonRight;
                    searchLimit--;
                }

                // Reached when the walk stops. Only a non-deactivated end point takes the
                // selection.
                if (nextButton is not null && !nextButton.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    nextButton.isSelected = true;
                }
            }
        }
        else if (horizontalInputForButtons < 0f && selectedButton is not null && selectedButton.relatedButtonLeft is not null && !RG.input.GetButton(RgInputManager.GameButtonType.Action))
        {
            // Mirror of the right-move logic, using relatedButtonLeft.
            if (!selectedButton.relatedButtonLeft.isDeactivated)
            {
                selectedButton.isSelected = false;
                selectedButton.relatedButtonLeft.isSelected = true;
            }
            else
            {
                // Same bounded walk of 20 hops, along the left links.
                int searchLimit = 20;
                ButtonController nextButton = selectedButton.relatedButtonLeft;
                while (searchLimit > 0 && nextButton.isDeactivated && nextButton.relatedButtonLeft is not null)
                {
                    nextButton = nextButton.relatedButtonLeft;
                    searchLimit--;
                }

                if (nextButton is not null && !nextButton.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    nextButton.isSelected = true;
                }
            }
        }
        else if (verticalInputForButtons == 0f && selectedButton is not null)
        {
            // Reached when there is no horizontal neighbour in the pressed direction, or Action is
            // held. Holding a direction keeps firing the right action with argument false every
            // frame, while the Right and Left buttons also fire it on the press frame alone.
            if (horizontalInputForButtons > 0f || RG.input.GetButtonDown(RgInputManager.GameButtonType.Right))
            {
                selectedButton.buttonRightAction?.Invoke(false);
            }
            else if (horizontalInputForButtons < 0f || RG.input.GetButtonDown(RgInputManager.GameButtonType.Left))
            {
                selectedButton.buttonLeftAction?.Invoke();
            }
        }
        else if (verticalInputForButtons > 0f || RG.input.GetButtonDown(RgInputManager.GameButtonType.Down))
        {
            // Moving down uses the explicit relatedButtonDown link when present. The settings grid
            // sets these links, while the plain lists do not and fall back to NextButtonSelected.
            if (selectedButton is not null && selectedButton.relatedButtonDown is not null)
            {
                if (!selectedButton.relatedButtonDown.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    selectedButton.relatedButtonDown.isSelected = true;
                }
                else
                {
                    // Bounded walk of up to 20 hops along the down links, skipping deactivated
                    // buttons.
                    int searchLimit = 20;
                    ButtonController nextButton = selectedButton.relatedButtonDown;
                    while (searchLimit > 0 && nextButton.isDeactivated && nextButton.relatedButtonDown is not null)
                    {
                        nextButton = nextButton.relatedButtonDown;
                        searchLimit--;
                    }

                    if (nextButton is not null && !nextButton.isDeactivated)
                    {
                        selectedButton.isSelected = false;
                        nextButton.isSelected = true;
                    }
                }
            }
            else
            {
                // No down link, so the selection advances by list index with wrap-around.
                NextButtonSelected();
            }
        }
        else if (verticalInputForButtons < 0f || RG.input.GetButtonDown(RgInputManager.GameButtonType.Up))
        {
            // Moving up uses relatedButtonUp when it is set, and otherwise steps back through the
            // list.
            if (selectedButton is not null && selectedButton.relatedButtonUp is not null)
            {
                if (!selectedButton.relatedButtonUp.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    selectedButton.relatedButtonUp.isSelected = true;
                }
                else
                {
                    // Bounded walk of up to 20 hops along the up links, skipping deactivated
                    // buttons.
                    int searchLimit = 20;
                    ButtonController nextButton = selectedButton.relatedButtonUp;
                    while (searchLimit > 0 && nextButton.isDeactivated && nextButton.relatedButtonUp is not null)
                    {
                        nextButton = nextButton.relatedButtonUp;
                        searchLimit--;
                    }

                    if (nextButton is not null && !nextButton.isDeactivated)
                    {
                        selectedButton.isSelected = false;
                        nextButton.isSelected = true;
                    }
                }
            }
            else
            {
                // No up link, so the selection moves to the previous index with wrap-around.
                PreviousButtonSelected();
            }
        }

        // Setting isMenuButtonClickedThisFrame before calling Back marks the press as consumed, so
        // other code checking the flag in the same frame does not act on it again.
        if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Back) && !RG.input.isMenuButtonClickedThisFrame)
        {
            RG.input.isMenuButtonClickedThisFrame = true;
            Back();
        }
    }

    /// <summary>
    /// Builds the main menu's three groups. Its settings button activates group 1 before invoking
    /// onSettingsOpen, which is the reverse of the order the room menus use.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> GetMenuButtons()
    {
        UnityEngine.Debug.Log("GetMenuButtons");
        // Reassigns the field as well as returning it, so Start's assignment and the field refer
        // to the same list.
        buttons = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        System.Collections.Generic.List<ButtonController> menuButtons = new System.Collections.Generic.List<ButtonController>();
        menuButtons.Add(AddButton("button.new_game", delegate
        {
            RG.gm.mainMenuManager.RunNewGameOrContinue();
        }));
        menuButtons.Add(AddButton("button.settings", delegate
        {
            SetActiveGroup(1);
            onSettingsOpen?.Invoke();
        }));
        menuButtons.Add(AddButton("button.credits", delegate
        {
            GameManager.instance.DisplayCredits();
        }));
        // The exit button is omitted for OfflineEvent builds, leaving new game, settings and
        // credits.
        if (RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.OfflineEvent)
        {
            menuButtons.Add(AddButton("button.exit", delegate
            {
                // Shows a yes/no confirmation, and only the yes callback quits the application.
                RG.gm.popupController.DisplayPopup("", RG.Trns("popup.exit"));
                RG.gm.popupController.SetYesNoButtons(delegate
                {
                    UnityEngine.Application.Quit();
                }, isNoSelected: false);
                // Demo builds add a store button to the same exit popup.
                if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo)
                {
                    RG.gm.popupController.wishlistButtonOnExit.gameObject.SetActive(value: true);
                    // Opens the store page in the Steam overlay when the Steam API is initialised,
                    // and otherwise falls back to opening a web link.
                    RG.gm.popupController.wishlistButtonOnExit.buttonAction = delegate
                    {
                        if (SteamManager.Initialized)
                        {
                            Steamworks.SteamFriends.ActivateGameOverlayToStore(new Steamworks.AppId_t(RG.expectedSteamAppId), Steamworks.EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
                        }
                        else
                        {
                            UnityEngine.Application.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/Moldwasher/?utm_source=demo_build&utm_campaign=jan_demo&utm_medium=exit_prompt");
                        }
                    };
                    // Also switches the popup's background to entry 5 of its sprite array for this
                    // demo case.
                    RG.gm.popupController.backgroundSpriteRenderer.sprite = RG.gm.popupController.backgroundSprites[5];
                }
            }));
        }

        // The group order here (menu, settings, languages) is what SetActiveGroup's indices 0, 1
        // and 2 rely on.
        buttons.Add(menuButtons);
        buttons.Add(GetSettingsButtons());
        buttons.Add(GetLanguageButtons());
        return buttons;
    }

    /// <summary>
    /// Builds the home room pause menu. Resume closes the menu, settings opens group 1 and main
    /// menu changes scene, with extra buttons only in demo or OfflineEvent builds.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> GetHomeRoomButtons()
    {
        UnityEngine.Debug.Log("GetHomeRoomButtons");
        buttons = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        System.Collections.Generic.List<ButtonController> menuButtons = new System.Collections.Generic.List<ButtonController>();
        menuButtons.Add(AddButton("button.resume", delegate
        {
            GameManager.hrManager.CloseMenu();
        }));
        menuButtons.Add(AddButton("button.settings", delegate
        {
            onSettingsOpen?.Invoke();
            SetActiveGroup(1);
        }));
        menuButtons.Add(AddButton("button.main_menu", delegate
        {
            GameManager.instance.GoToMainMenu();
        }));
        // Demo builds get a wishlist button that opens the Steam overlay store page, or a web link
        // when Steam is not initialised.
        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo)
        {
            menuButtons.Add(
                AddButton("button.wishlist",
                    delegate
                    {
                        if (SteamManager.Initialized)
                        {
                            Steamworks.SteamFriends.ActivateGameOverlayToStore(
                                new Steamworks.AppId_t(RG.expectedSteamAppId),
                                Steamworks.EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
                        }
                        else
                        {
                            UnityEngine.Application.OpenURL(
                                "https://store.steampowered.com/app/STEAM_APP_ID/Moldwasher/?utm_source=demo_build&utm_campaign=jan_demo&utm_medium=home_menu");
                        }
                    }));
            // The wishlist button, being the last one added, gets its own mainColor from a fixed
            // HTML colour.
            UnityEngine.ColorUtility.TryParseHtmlString("#6ADBD6", out UnityEngine.Color color);
            menuButtons[^1].mainColor = color;
        }

        // OfflineEvent builds get a language button that flips only between English and Japanese.
        // Any other current language switches to English. It does not set isDirtySettings.
        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.OfflineEvent)
        {
            menuButtons.Add(AddButton("button.settings.language", delegate
            {
                if (RG.data.settingsLanguage == Language.English)
                {
                    RG.data.settingsLanguage = Language.Japanese;
                }
                else
                {
                    RG.data.settingsLanguage = Language.English;
                }
            }));
        }

        buttons.Add(menuButtons);
        buttons.Add(GetSettingsButtons());
        buttons.Add(GetLanguageButtons());
        return buttons;
    }

    /// <summary>
    /// Builds the level pause menu. It also stores the abort and home buttons in the public custom
    /// fields so other code can reach them.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> GetLevelRoomButtons()
    {
        UnityEngine.Debug.Log("GetLevelRoomButtons");
        buttons = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        System.Collections.Generic.List<ButtonController> menuButtons = new System.Collections.Generic.List<ButtonController>();
        menuButtons.Add(AddButton("button.resume", delegate
        {
            GameManager.lm.CloseLevelMenu();
        }));
        // Restart marks the level as not loaded, closes the menu, then reloads the gameplay scene
        // through a black transition. Once the transition completes, chromatic aberration starts
        // with intro false.
        menuButtons.Add(AddButton("button.restart", delegate
        {
            LevelManager.levelIsNotLoaded = true;
            RG.gm.levelManager.CloseLevelMenu();
            StartCoroutine(GameManager.instance.goToSceneWithTransition(GameManager.GameScene.LevelGameplayScene, UnityEngine.Color.black, UnityEngine.Color.black, () =>
            {
                RG.gm.cameraController.StartChromaticAberration(intro: false);
            }));
        }));
        // Abort closes the menu, marks the level as not loaded and returns to the home room scene.
        menuButtons.Add(AddButton("button.abort", delegate
        {
            GameManager.lm.CloseLevelMenu();
            LevelManager.levelIsNotLoaded = true;
            GameManager.instance.GoToScene(GameManager.GameScene.TheHomeRoomScene);
        }));
        // Taken right after adding, while the abort button is still the last element.
        customButtonAbort = menuButtons[^1];
        menuButtons.Add(AddButton("button.settings", delegate
        {
            onSettingsOpen?.Invoke();
            SetActiveGroup(1);
        }));
        // Home goes to the main menu from an IntroDoor level, and to the home room from any other
        // level.
        menuButtons.Add(
            AddButton("button.home",
                delegate
                {
                    GameManager.lm.CloseLevelMenu();
                    if (RG.gm.currentLevelType == LevelType.IntroDoor)
                    {
                        GameManager.instance.GoToScene(GameManager.GameScene.MainMenu);
                    }
                    else
                    {
                        GameManager.instance.GoToScene(GameManager.GameScene.TheHomeRoomScene);
                    }
                }));
        this.customButtonGoToHome = menuButtons[^1];
        // Demo builds add a wishlist button that opens the Steam overlay store page, or a web link
        // when Steam is not initialised, coloured like the home room one.
        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo)
        {
            menuButtons.Add(
                AddButton("button.wishlist",
                    delegate
                    {
                        if (SteamManager.Initialized)
                        {
                            Steamworks.SteamFriends.ActivateGameOverlayToStore(
                                new Steamworks.AppId_t(RG.expectedSteamAppId),
                                Steamworks.EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
                        }
                        else
                        {
                            UnityEngine.Application.OpenURL(
                                "https://store.steampowered.com/app/STEAM_APP_ID/Moldwasher/?utm_source=demo_build&utm_campaign=jan_demo&utm_medium=level_menu");
                        }
                    }));
            UnityEngine.ColorUtility.TryParseHtmlString("#6ADBD6", out UnityEngine.Color color);
            menuButtons[^1].mainColor = color;
        }

        // OfflineEvent builds get the same English/Japanese flip as the home room menu.
        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.OfflineEvent)
        {
            menuButtons.Add(AddButton("button.settings.language", delegate
            {
                if (RG.data.settingsLanguage == Language.English)
                {
                    RG.data.settingsLanguage = Language.Japanese;
                }
                else
                {
                    RG.data.settingsLanguage = Language.English;
                }
            }));
        }

        buttons.Add(menuButtons);
        buttons.Add(GetSettingsButtons());
        buttons.Add(GetLanguageButtons());
        return buttons;
    }

    /// <summary>
    /// Used by every language button. It stores the language, marks settings dirty and returns to
    /// the settings group. Because SetActiveGroup skips its reset when leaving group 2, the dirty
    /// flag survives, and the settings back button later saves the choice.
    /// </summary>
    private void UpdateLanguage(Language language)
    {
        RG.data.settingsLanguage = language;
        isDirtySettings = true;
        SetActiveGroup(1);
    }

    private System.Collections.Generic.List<ButtonController> GetLanguageButtons()
    {
        // Language names are shown as literal text (keyIsValue) rather than translation keys, so
        // each stays in its own name whatever the current language is.
        System.Collections.Generic.List<ButtonController> languageButtons = new System.Collections.Generic.List<ButtonController>();
        languageButtons.Add(AddButton("English", delegate
        {
            UpdateLanguage(Language.English);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("French", delegate
        {
            UpdateLanguage(Language.French);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Italian", delegate
        {
            UpdateLanguage(Language.Italian);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Deutsch", delegate
        {
            UpdateLanguage(Language.Deutsch);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Spanish", delegate
        {
            UpdateLanguage(Language.Spanish);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Japanese", delegate
        {
            UpdateLanguage(Language.Japanese);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Chinese", delegate
        {
            UpdateLanguage(Language.Chinese);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Russian", delegate
        {
            UpdateLanguage(Language.Russian);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Polish", delegate
        {
            UpdateLanguage(Language.Polish);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Portugese", delegate
        {
            UpdateLanguage(Language.Portugal);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Turkish", delegate
        {
            UpdateLanguage(Language.Turkish);
        }, -1, keyIsValue: true));
        languageButtons.Add(AddButton("Korean", delegate
        {
            UpdateLanguage(Language.Korean);
        }, -1, keyIsValue: true));
        // Lays the 12 languages out in two columns of six. Even indices go to x=-50 and odd to
        // x=50, and each row i/2 is one offset down from y=50. For example, i=3 gives x=50 and y =
        // -offset*1 + 50.
        for (int i = 0; i < languageButtons.Count; i++)
        {
            languageButtons[i].mainPositionX = ((i % 2 == 0) ? (-50) : 50);
            languageButtons[i].hardcodedYPosition = -1f * offsetBetweenButtons * UnityEngine.Mathf.Floor((float)i * 0.5f) + 50f;
        }

        // The back button returns to settings (group 1), not to group 0.
        languageButtons.Add(AddButton("button.back", delegate
        {
            SetActiveGroup(1);
        }));
        // Floor(6.5) is 6, so the back button sits one row below the sixth language row.
        languageButtons[^1].hardcodedYPosition = -1f * offsetBetweenButtons * UnityEngine.Mathf.Floor(6.5f) + 50f;
        return languageButtons;
    }

    /// <summary>
    /// Builds the settings group as one flat list, which the back button always closes, and sorts
    /// the same buttons into three columns. It places column signs, then links neighbours up, down,
    /// left and right for Update. The flat list order decides the fallback navigation, and the
    /// columns decide the layout and links.
    /// </summary>
    private System.Collections.Generic.List<ButtonController> GetSettingsButtons()
    {
        System.Collections.Generic.List<ButtonController> settingsButtons = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> gameplayButtons = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> audioButtons = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> displayButtons = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> controlsButtons = new System.Collections.Generic.List<ButtonController>();
        // Music slider. The on-screen value is the stored volume times 10, rounded, so 0.73 shows
        // as 7.
        settingsButtons.Add(AddButton("button.settings.music", delegate
        {
        }));
        ButtonController musicButton = settingsButtons[^1];
        // Every updateButtonState closure is invoked by SetActiveGroup when group 1 is shown, so
        // the value text and slider track the current data.
        musicButton.SetSlider();
        musicButton.updateButtonState = delegate
        {
            musicButton.UpdateSettingButtonValue((UnityEngine.Mathf.Round(RG.data.settingsMusic * 10f)).ToString() ?? "");
            musicButton.UpdateSlider(RG.data.settingsMusic);
        };
        // The slider callback writes its value straight into settingsMusic and refreshes the text.
        musicButton.sliderAction = delegate (float value)
        {
            isDirtySettings = true;
            RG.data.settingsMusic = value;
            musicButton.UpdateSettingButtonValue((UnityEngine.Mathf.Round(RG.data.settingsMusic * 10f)).ToString() ?? "");
        };
        // Audio buttons are collected separately and appended to the middle column later.
        audioButtons.Add(settingsButtons[^1]);
        // SFX slider, following the same pattern as music and writing to settingsSound.
        settingsButtons.Add(AddButton("button.settings.sfx", delegate
        {
        }));
        ButtonController sfxButton = settingsButtons[^1];
        sfxButton.SetSlider();
        sfxButton.updateButtonState = delegate
        {
            sfxButton.UpdateSettingButtonValue((UnityEngine.Mathf.Round(RG.data.settingsSound * 10f)).ToString() ?? "");
            sfxButton.UpdateSlider(RG.data.settingsSound);
        };
        sfxButton.sliderAction = delegate (float value)
        {
            isDirtySettings = true;
            RG.data.settingsSound = value;
            sfxButton.UpdateSettingButtonValue(((UnityEngine.Mathf.Round(RG.data.settingsSound * 10f)) * 1f).ToString() ?? "");
        };
        audioButtons.Add(settingsButtons[^1]);
        // Toggle-to-clean setting. The displayed state is the opposite of the stored flag: true
        // shows ToggleOff and false shows ToggleOn.
        settingsButtons.Add(AddButton("button.settings.toggle_to_clean", delegate
        {
        }));
        ButtonController toggleButton = settingsButtons[^1];
        toggleButton.updateButtonState = delegate
        {
            toggleButton.UpdateSettingButtonValue(RG.data.css.toggleToClean ? ButtonController.ButtonSettingState.ToggleOff : ButtonController.ButtonSettingState.ToggleOn);
        };
        // Toggles the stored flag and refreshes the displayed state straight away.
        toggleButton.buttonAction = delegate
        {
            isDirtySettings = true;
            RG.data.css.toggleToClean = !RG.data.css.toggleToClean;
            toggleButton.UpdateSettingButtonValue(RG.data.css.toggleToClean ? ButtonController.ButtonSettingState.ToggleOff : ButtonController.ButtonSettingState.ToggleOn);
        };
        controlsButtons.Add(settingsButtons[^1]);
        // Gamepad speed slider. The slider's 0..1 range maps linearly onto 0.5..1.5.
        settingsButtons.Add(AddButton("button.settings.gamepad_speed", delegate
        {
        }));
        ButtonController gamepadSpeedButton = settingsButtons[^1];
        gamepadSpeedButton.SetSlider();
        gamepadSpeedButton.updateButtonState = delegate
        {
            // Formats the speed to two decimals with the invariant culture, so 1.2 shows as "1.2"
            // in any locale. InverseLerp places the slider at 0.7 for that value.
            gamepadSpeedButton.UpdateSettingButtonValue(((float)System.Math.Round((double)RG.data.settingsGamepadSpeed, 2)).ToString(System.Globalization.CultureInfo.InvariantCulture));
            gamepadSpeedButton.UpdateSlider(UnityEngine.Mathf.InverseLerp(0.5f, 1.5f, RG.data.settingsGamepadSpeed));
        };
        gamepadSpeedButton.sliderAction = delegate (float value)
        {
            isDirtySettings = true;
            // A slider value of 0.25 stores Lerp(0.5, 1.5, 0.25) = 0.75.
            RG.data.settingsGamepadSpeed = UnityEngine.Mathf.Lerp(0.5f, 1.5f, value);
            gamepadSpeedButton.UpdateSettingButtonValue(((float)System.Math.Round((double)RG.data.settingsGamepadSpeed, 2)).ToString(System.Globalization.CultureInfo.InvariantCulture));
        };
        controlsButtons.Add(settingsButtons[^1]);
        // CRT setting. A stored value above 0.99 means the effect is off.
        settingsButtons.Add(AddButton("button.settings.crt", delegate
        {
        }));
        ButtonController crtButton = settingsButtons[^1];
        crtButton.updateButtonState = delegate
        {
            UnityEngine.Debug.Log("updateButtonState crt. 1 = off " + RG.data.saveData.settings_crt);
            crtButton.UpdateSettingButtonValue(
                RG.data.saveData.settings_crt > 0.99f
                    ? ButtonController.ButtonSettingState.ToggleOff
                    : ButtonController.ButtonSettingState.ToggleOn);
        };
        // Cycles the stored value 0→1 and 1→2, which resets to 0. The shader keyword is then
        // disabled when the value is 1 and enabled when it is 0.
        crtButton.buttonAction = delegate
        {
            isDirtySettings = true;
            RG.data.saveData.settings_crt += 1f;
            if (RG.data.saveData.settings_crt > 1f)
            {
                RG.data.saveData.settings_crt = 0f;
            }

            if (RG.data.saveData.settings_crt > 0.99f)
            {
                RG.gm.cameraController.cameraMaterial.DisableKeyword("UNITY_UI_CRT_ENABLED");
            }
            else
            {
                RG.gm.cameraController.cameraMaterial.EnableKeyword("UNITY_UI_CRT_ENABLED");
            }

            crtButton.UpdateSettingButtonValue(RG.data.saveData.settings_crt > 0.99f
                ? ButtonController.ButtonSettingState.ToggleOff
                : ButtonController.ButtonSettingState.ToggleOn);
        };
        displayButtons.Add(crtButton);
        // Fullscreen toggle. It flips Screen.fullScreen directly and reads the displayed state
        // back from it.
        settingsButtons.Add(AddButton("button.settings.fullscreen", delegate
        {
        }));
        ButtonController fullscreenButton = settingsButtons[^1];
        fullscreenButton.buttonAction = delegate
        {
            isDirtySettings = true;
            UnityEngine.Screen.fullScreen = !UnityEngine.Screen.fullScreen;
            fullscreenButton.UpdateSettingButtonValue(UnityEngine.Screen.fullScreen ? ButtonController.ButtonSettingState.ToggleOn : ButtonController.ButtonSettingState.ToggleOff);
        };
        fullscreenButton.updateButtonState = delegate
        {
            fullscreenButton.UpdateSettingButtonValue(UnityEngine.Screen.fullScreen ? ButtonController.ButtonSettingState.ToggleOn : ButtonController.ButtonSettingState.ToggleOff);
        };
        displayButtons.Add(fullscreenButton);
        // Opens the language group (2). Returning from there keeps isDirtySettings because of
        // SetActiveGroup's check.
        settingsButtons.Add(AddButton("button.settings.language", delegate
        {
            SetActiveGroup(2);
        }));
        gameplayButtons.Add(settingsButtons[^1]);
        // Zen mode toggle. Inside a level, each item to clean recomputes its growing speed, so the
        // change applies immediately.
        settingsButtons.Add(AddButton("button.mode.zen", delegate
        {
        }));
        this.zenModeButton = settingsButtons[^1];
        zenModeButton.updateButtonState = delegate
        {
            zenModeButton.UpdateSettingButtonValue(RG.data.css.settingZenMode ? ButtonController.ButtonSettingState.ToggleOn : ButtonController.ButtonSettingState.ToggleOff);
        };
        zenModeButton.buttonAction = delegate
        {
            isDirtySettings = true;
            RG.data.css.settingZenMode = !RG.data.css.settingZenMode;
            zenModeButton.UpdateSettingButtonValue(RG.data.css.settingZenMode ? ButtonController.ButtonSettingState.ToggleOn : ButtonController.ButtonSettingState.ToggleOff);
            if (RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene)
            {
                RG.gm.levelManager.itemsToClean.ForEach(delegate (ItemToClean itc)
                {
                    itc.UpdateGrowingSpeed();
                });
            }
        };
        gameplayButtons.Add(this.zenModeButton);
        // Opens a popup titled with the translated controls key and tells it to show the controls.
        settingsButtons.Add(AddButton("ui.settings.sign.controls", delegate
        {
            RG.gm.popupController.DisplayPopup(RG.Trns("ui.settings.sign.controls"), "");
            RG.gm.popupController.ShowControl();
        }));
        controlsButtons.Add(settingsButtons[^1]);
        // The delete-save button exists only outside OfflineEvent builds, so the gameplay column
        // is one shorter there.
        if (RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.OfflineEvent)
        {
            settingsButtons.Add(AddButton("button.settings.delete_save", delegate
            {
                RG.gm.popupController.DisplayPopup("", RG.Trns("popup.delete_save"));
                // Confirmation with No preselected. Yes deletes save slot 0 and closes whichever
                // pause menu is open.
                RG.gm.popupController.SetYesNoButtons(delegate
                {
                    RG.data.DeleteSaveData(0);
                    if (RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene)
                    {
                        RG.gm.levelManager.CloseLevelMenu();
                    }
                    else if (RG.gm.currentGameScene == GameManager.GameScene.TheHomeRoomScene)
                    {
                        RG.gm.homeRoomManager.CloseMenu();
                    }

                    // On the main menu, progress is reset in place and group 0 is shown. Anywhere
                    // else, a reset flag is set on the main menu manager and the game loads the
                    // main menu scene.
                    if (RG.gm.currentGameScene == GameManager.GameScene.MainMenu)
                    {
                        RG.gm.mainMenuManager.ResetProgress();
                        RG.gm.mainMenuManager.UpdateMainMenuButtonsTexts();
                        SetActiveGroup(0);
                    }
                    else
                    {
                        RG.gm.mainMenuManager.doResetProgress = true;
                        RG.gm.GoToScene(GameManager.GameScene.MainMenu);
                    }
                }, isNoSelected: true);
            }));
            // Given a distinct mainColor from a fixed HTML colour.
            UnityEngine.ColorUtility.TryParseHtmlString("#FFB6CB", out UnityEngine.Color color);
            settingsButtons[^1].mainColor = color;
            gameplayButtons.Add(settingsButtons[^1]);
        }

        // The back button is the last element of settingsButtons. The grid links and the final Y
        // placement refer to it as settingsButtons[^1], so nothing may be added after it.
        settingsButtons.Add(AddButton("button.back", delegate
        {
            // Saves only if something changed since the settings group was last entered.
            if (isDirtySettings)
            {
                RG.data.Save("save data after updating the settings");
            }

            Back();
        }));
        // Column 0 holds language, zen mode and, when present, delete save. Column 1 holds crt and
        // fullscreen followed by music and sfx. Column 2 holds toggle-to-clean, gamepad speed and
        // controls.
        System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> columns = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        columns.Add(gameplayButtons);
        columns.Add(displayButtons);
        columns.Add(controlsButtons);
        columns[1].AddRange(audioButtons);
        // One sign per column, matched by index: the middle sign uses the audio key while that
        // column also holds the display buttons.
        System.Collections.Generic.List<string> signKeys = new System.Collections.Generic.List<string>
        {
            "ui.settings.sign.gameplay",
            "ui.settings.sign.audio",
            "ui.settings.sign.controls"
        };
        float columnWidth = 103f;
        // With 3 columns, Round(1.5 - 0.5) = 1, so the first column starts at -103, and the signs
        // sit at x = -103, 0 and 103.
        float firstColumnX = UnityEngine.Mathf.Round((float)columns.Count * 0.5f - 0.5f) * -1f * columnWidth;
        for (int i = 0; i < signKeys.Count; i++)
        {
            // Signs are parented to settingsObjects, which SetActiveGroup shows only for group 1.
            UnityEngine.GameObject sign = UnityEngine.Object.Instantiate(textSignPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
            sign.transform.parent = settingsObjects.transform;
            // Y is firstButtonYPosition + settingsButtonsYOffset plus one row pitch (offset + 3),
            // which is the slot a row -1 would occupy in the buttons' layout.
            sign.transform.localPosition = new UnityEngine.Vector3((float)i * columnWidth + firstColumnX, firstButtonYPosition + offsetBetweenButtons + 3f + settingsButtonsYOffset);
            TMPro.TextMeshProUGUI signText = sign.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            if (signText != null)
            {
                // Reuses an existing LocalizeStringEvent on the sign or adds one.
                UnityEngine.Localization.Components.LocalizeStringEvent localizeStringEvent = signText.GetComponent<UnityEngine.Localization.Components.LocalizeStringEvent>();
                if (localizeStringEvent == null)
                {
                    localizeStringEvent = signText.gameObject.AddComponent<UnityEngine.Localization.Components.LocalizeStringEvent>();
                }

                localizeStringEvent.StringReference.SetReference(LocalizeHelper.mainLocalTableName, signKeys[i]);
                // Clearing listeners first leaves exactly one handler writing the localized string
                // into the text.
                localizeStringEvent.OnUpdateString.RemoveAllListeners();
                localizeStringEvent.OnUpdateString.AddListener(delegate (string value)
                {
                    signText.text = value;
                });
                // Forces the first lookup now, so the sign has text before any language change
                // event fires.
                localizeStringEvent.RefreshString();
            }
        }

        // Column 0's first button is the language button, whichever build type is running.
        firstSettingsButton = columns[0][0];
        int longestColumnCount = 0;
        for (int j = 0; j < columns.Count; j++)
        {
            for (int k = 0; k < columns[j].Count; k++)
            {
                // Buttons sit 7 units left of their sign: x = -110, -7 and 96 for the three
                // columns.
                columns[j][k].mainPositionX = (float)j * columnWidth + firstColumnX - 7f;
                // Rows step down by offset + 3 from the settings origin. With offset 10, row 2
                // sits 26 units below row 0.
                columns[j][k].hardcodedYPosition = -(float)k * (offsetBetweenButtons + 3f) + firstButtonYPosition + settingsButtonsYOffset;
                // Horizontal links exist only where the neighbouring column has a button in the
                // same row. Otherwise Update sends left and right input to the button's own
                // actions.
                if (j + 1 < columns.Count && k < columns[j + 1].Count)
                {
                    columns[j][k].relatedButtonRight = columns[j + 1][k];
                }

                if (j - 1 >= 0 && k < columns[j - 1].Count)
                {
                    columns[j][k].relatedButtonLeft = columns[j - 1][k];
                }

                // The bottom of each column links down to the back button, and the top (below)
                // links up to it.
                if (k + 1 < columns[j].Count)
                {
                    columns[j][k].relatedButtonDown = columns[j][k + 1];
                }
                else
                {
                    columns[j][k].relatedButtonDown = settingsButtons[^1];
                }

                if (k - 1 >= 0)
                {
                    columns[j][k].relatedButtonUp = columns[j][k - 1];
                }
                else
                {
                    columns[j][k].relatedButtonUp = settingsButtons[^1];
                }

                // The back button's links are reassigned on every pass with the same targets: down
                // goes to the language button, and up goes to the last button of the middle column
                // (sfx).
                settingsButtons[^1].relatedButtonDown = firstSettingsButton;
                settingsButtons[^1].relatedButtonUp = columns[1][columns[1].Count - 1];
            }

            // Tracks the tallest column, which is 4 (crt, fullscreen, music, sfx) in the middle.
            longestColumnCount = UnityEngine.Mathf.Max(columns[j].Count, longestColumnCount);
        }

        // Places the back button one row below the tallest column. With 4 rows it sits 5 offsets
        // below the settings origin, and this step uses offsetBetweenButtons without the +3 used
        // by the column rows.
        settingsButtons[^1].hardcodedYPosition = -1 * (longestColumnCount + 1) * offsetBetweenButtons + firstButtonYPosition + settingsButtonsYOffset;
        return settingsButtons;
    }

    /// <summary>
    /// From group 1 or 2, returns to group 0, so the language list also goes straight back to the
    /// context menu. From group 0, closes whichever pause menu is open in the current scene.
    /// </summary>
    private void Back()
    {
        // Help info is refreshed with its default argument after leaving the settings group.
        if (currentActiveButtonGroupIndex != 0)
        {
            onSettingsBack?.Invoke();
            SetActiveGroup(0);
            RG.gm.hudManager.UpdateHelpInfo();
            return;
        }

        // The home room menu is closed only when its button container is active.
        if (RG.gm.currentGameScene == GameManager.GameScene.TheHomeRoomScene && RG.gm.homeRoomManager.homeRoomMenuButtons.activeInHierarchy)
        {
            RG.gm.homeRoomManager.CloseMenu();
        }

        if (RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene && RG.gm.levelManager.isMenuOpened)
        {
            RG.gm.levelManager.CloseLevelMenu();
        }
    }

    /// <summary>
    /// Creates one button at the origin under buttonsParent. The label is either the literal text
    /// (keyIsValue) or a translation key. The button starts visible at x=0, and SetActiveGroup
    /// hides and positions it later.
    /// </summary>
    private ButtonController AddButton(string key, System.Action action, int index = -1, bool keyIsValue = false)
    {
        ButtonController button = UnityEngine.Object.Instantiate(buttonPrefab, new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Quaternion.identity).GetComponent<ButtonController>();
        button.gameObject.transform.SetParent(buttonsParent.transform);
        if (keyIsValue)
        {
            button.buttonMainText.text = key;
        }
        else
        {
            button.UpdateTextByKey(key);
        }

        button.isHidden = false;
        button.buttonAction = action;
        button.mainPositionX = 0f;
        // Flags the button to reapply its font material fix on update.
        button.doUpdateFontMaterialFixOnUpdate = true;

        return button;
    }

    /// <summary>
    /// Returns the first selected button in the active group, or null when none is selected.
    /// </summary>
    private ButtonController GetSelectedButton()
    {
        for (int i = 0; i < selectedButtonGroup.Count; i++)
        {
            if (selectedButtonGroup[i].isSelected)
            {
                return selectedButtonGroup[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Advances the selection by list index, wrapping from the last to 0, or starts at 0 when
    /// nothing is selected. A button's hardcodedNextIndex overrides the step.
    /// </summary>
    private void NextButtonSelected()
    {
        var selectedIndex = -1;
        for (var i = 0; i < selectedButtonGroup.Count; i++)
        {
            if (selectedButtonGroup[i].isSelected)
            {
                selectedIndex = i;
                break;
            }
        }

        int nextIndex;
        var hardcodedUsed = false;
        if (selectedIndex == -1)
        {
            nextIndex = 0;
        }
        else
        {
            // In a group of 4, index 3 wraps to 0.
            nextIndex = selectedIndex == selectedButtonGroup.Count - 1 ? 0 : selectedIndex + 1;

            // An override of -1 or below means none is set. Once an override is used, the
            // deactivated-skip loop keeps following overrides where they exist.
            if (selectedButtonGroup[selectedIndex].hardcodedNextIndex > -1)
            {
                nextIndex = selectedButtonGroup[selectedIndex].hardcodedNextIndex;

                hardcodedUsed = true;
            }

            // The old selection is cleared before the target is chosen.
            selectedButtonGroup[selectedIndex].isSelected = false;
        }

        // Skips deactivated buttons for at most 20 steps. If every candidate is deactivated, the
        // 20th candidate is selected anyway.
        var deactivatedBreak = 20;
        while (selectedButtonGroup[nextIndex].isDeactivated && deactivatedBreak > 0)
        {
            deactivatedBreak--;
            if (hardcodedUsed && selectedButtonGroup[nextIndex].hardcodedNextIndex > -1)
            {
                nextIndex = selectedButtonGroup[nextIndex].hardcodedNextIndex;
            }
            else
            {
                nextIndex = nextIndex == selectedButtonGroup.Count - 1 ? 0 : nextIndex + 1;
            }
        }

        // Assumes the group is non-empty, which Update guarantees before calling.
        selectedButtonGroup[nextIndex].isSelected = true;
    }

    /// <summary>
    /// Mirror of NextButtonSelected. It moves to the previous index, wraps from 0 to the last, and
    /// starts from the last when nothing is selected.
    /// </summary>
    private void PreviousButtonSelected()
    {
        var selectedIndex = -1;
        for (var i = 0; i < selectedButtonGroup.Count; i++)
        {
            if (selectedButtonGroup[i].isSelected)
            {
                selectedIndex = i;
                break;
            }
        }

        int nextIndex;
        var hardcodedUsed = false;
        if (selectedIndex == -1)
        {
            nextIndex = selectedButtonGroup.Count - 1;
        }
        else
        {
            // Index 0 in a group of 4 wraps to 3.
            nextIndex = selectedIndex == 0 ? selectedButtonGroup.Count - 1 : selectedIndex - 1;

            // hardcodedPreviousIndex overrides the step in the same way hardcodedNextIndex does
            // going forward.
            if (selectedButtonGroup[selectedIndex].hardcodedPreviousIndex > -1)
            {
                nextIndex = selectedButtonGroup[selectedIndex].hardcodedPreviousIndex;
                hardcodedUsed = true;
            }

            selectedButtonGroup[selectedIndex].isSelected = false;
        }

        var deactivatedBreak = 20;
        // Same 20-step limit for skipping deactivated buttons.
        while (selectedButtonGroup[nextIndex].isDeactivated && deactivatedBreak > 0)
        {
            deactivatedBreak--;
            if (hardcodedUsed && selectedButtonGroup[nextIndex].hardcodedPreviousIndex > -1)
            {
                nextIndex = selectedButtonGroup[nextIndex].hardcodedPreviousIndex;
            }
            else
            {
                nextIndex = nextIndex == 0 ? selectedButtonGroup.Count - 1 : nextIndex - 1;
            }
        }

        selectedButtonGroup[nextIndex].isSelected = true;
    }

    /// <summary>
    /// Shows only the requested group (-1 shows none). It refreshes each shown button's state and
    /// position, ensures something is selected and makes that group the one Update navigates.
    /// </summary>
    public void SetActiveGroup(int buttonGroupIndex)
    {
        // Returning from the language group (2) keeps the flag, so a language picked there is
        // still saved by the settings back button.
        if (buttonGroupIndex == 1 && currentActiveButtonGroupIndex != 2)
        {
            // When entering the settings menu, reset this.
            isDirtySettings = false;
        }

        // The column signs and other settings-only objects are visible only in group 1.
        settingsObjects.SetActive(buttonGroupIndex == 1);
        currentActiveButtonGroupIndex = buttonGroupIndex;
        // Every button in every group is hidden and shifted 1000 units left, including the group
        // about to be shown. That group's positions are overwritten below.
        for (int i = 0; i < buttons.Count; i++)
        {
            for (int j = 0; j < buttons[i].Count; j++)
            {
                buttons[i][j].isHidden = true;
                buttons[i][j].transform.position += UnityEngine.Vector3.left * 1000f;
            }
        }

        // -1 hides everything and makes Update return early, because selectedButtonGroup becomes
        // null.
        if (buttonGroupIndex == -1)
        {
            selectedButtonGroup = null;
            return;
        }

        bool anySelected = false;
        for (int k = 0; k < buttons[buttonGroupIndex].Count; k++)
        {
            ButtonController buttonController = buttons[buttonGroupIndex][k];
            buttonController.isHidden = false;
            // Clears slider press state and sets the one-frame ignore flag, so the press that
            // opened the group is not taken as slider input.
            buttonController.ignoreIsSliderPressedThisFrame = true;
            buttonController.isSliderPressed = false;
            // Lets each button pull its current setting value before it becomes visible.
            buttonController.updateButtonState?.Invoke();
            float firstButtonY = ((firstButtonYPosition != -1f) ? firstButtonYPosition : 0f);
            float buttonOffsetY = ((offsetBetweenButtons != -1f) ? offsetBetweenButtons : 0f);
            // A NaN hardcodedYPosition selects the default stack layout: y = -k * offset + firstY,
            // so k=2 with offset 8 and firstY 10 gives -6. The settings and language buttons
            // supply their own Y.
            buttonController.transform.localPosition = new UnityEngine.Vector3(buttonController.mainPositionX, float.IsNaN(buttonController.hardcodedYPosition) ? ((0f - (float)k) * buttonOffsetY + firstButtonY) : buttonController.hardcodedYPosition, 0f);
            if (buttonController.isSelected)
            {
                anySelected = true;
            }
        }

        // A selection kept from an earlier visit is preserved. Otherwise settings starts on the
        // language button and other groups start on their first button, with oneTimeMute set just
        // before selecting.
        if (!anySelected && buttons[buttonGroupIndex].Count > 0)
        {
            if (buttonGroupIndex == 1)
            {
                firstSettingsButton.oneTimeMute = true;
                firstSettingsButton.isSelected = true;
            }
            else
            {
                buttons[buttonGroupIndex][0].oneTimeMute = true;
                buttons[buttonGroupIndex][0].isSelected = true;
            }
        }

        // Assigned last, so Update starts navigating this group from the next frame with a
        // selection already in place.
        selectedButtonGroup = buttons[buttonGroupIndex];
    }
}
