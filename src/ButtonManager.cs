public class ButtonManager : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject buttonPrefab;

    public UnityEngine.GameObject textSignPrefab;

    public UnityEngine.GameObject buttonsParent;

    public UnityEngine.GameObject settingsObjects;

    public ButtonManagerType buttonManagerType;

    public System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> buttons;

    public int currentActiveButtonGroupIndex;

    public System.Action onSettingsOpen;

    public System.Action onSettingsBack;

    public ButtonController customButtonGoToHome;

    public ButtonController customButtonAbort;

    public bool isDirtySettings;

    private System.Collections.Generic.List<ButtonController> selectedButtonGroup;

    private ButtonController firstSettingsButton;

    private ButtonController zenModeButton;

    public float firstButtonYPosition = -1f;

    public float offsetBetweenButtons = -1f;

    public float settingsButtonsYOffset = -1f;

    private void Start()
    {
        switch (buttonManagerType)
        {
            case ButtonManagerType.MainMenu:
            {
                if (RG.gm.mainMenuManager.errorMessage.Length == 0)
                {
                    buttons = GetMenuButtons();
                    RG.gm.mainMenuManager.UpdateMainMenuButtonsTexts();
                    SetActiveGroup(0);
                }
                break;
            }
            case ButtonManagerType.LevelRoom:
                buttons = GetLevelRoomButtons();
                break;
            case ButtonManagerType.HomeRoom:
                buttons = GetHomeRoomButtons();
                break;
        }

        if (buttonManagerType != ButtonManagerType.MainMenu)
        {
            SetActiveGroup(0);
        }
    }

    private void Update()
    {
        if (selectedButtonGroup is null || selectedButtonGroup.Count == 0 || GameManager.isPopupOpened || GameManager.isTransactionBlock)
        {
            return;
        }

        float verticalInputForButtons = RG.input.GetVerticalInputForButtons();
        float horizontalInputForButtons = RG.input.GetHorizontalInputForButtons();

        if (currentActiveButtonGroupIndex == 1 && zenModeButton.isSelected && zenModeButton.gameObject.activeInHierarchy)
        {
            RG.gm.hudManager.UpdateHelpInfo(false);
        }
        else
        {
            RG.gm.hudManager.UpdateHelpInfo();
        }

        ButtonController selectedButton = GetSelectedButton();
        if (horizontalInputForButtons > 0f && selectedButton is not null && selectedButton.relatedButtonRight is not null && !RG.input.GetButton(RgInputManager.GameButtonType.Action))
        {
            if (!selectedButton.relatedButtonRight.isDeactivated)
            {
                selectedButton.isSelected = false;
                selectedButton.relatedButtonRight.isSelected = true;
            }
            else
            {
                int num = 20;
                ButtonController buttonController = selectedButton.relatedButtonRight;
                while (num > 0 && buttonController.isDeactivated && buttonController.relatedButtonRight is not null)
                {
                    buttonController = buttonController.relatedButtonRight;
                    num--;
                }

                if (buttonController is not null && !buttonController.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    buttonController.isSelected = true;
                }
            }
        }
        else if (horizontalInputForButtons < 0f && selectedButton is not null && selectedButton.relatedButtonLeft is not null && !RG.input.GetButton(RgInputManager.GameButtonType.Action))
        {
            if (!selectedButton.relatedButtonLeft.isDeactivated)
            {
                selectedButton.isSelected = false;
                selectedButton.relatedButtonLeft.isSelected = true;
            }
            else
            {
                int num2 = 20;
                ButtonController buttonController2 = selectedButton.relatedButtonLeft;
                while (num2 > 0 && buttonController2.isDeactivated && buttonController2.relatedButtonLeft is not null)
                {
                    buttonController2 = buttonController2.relatedButtonLeft;
                    num2--;
                }

                if (buttonController2 is not null && !buttonController2.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    buttonController2.isSelected = true;
                }
            }
        }
        else if (verticalInputForButtons == 0f && selectedButton is not null)
        {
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
            if (selectedButton is not null && selectedButton.relatedButtonDown is not null)
            {
                if (!selectedButton.relatedButtonDown.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    selectedButton.relatedButtonDown.isSelected = true;
                }
                else
                {
                    int num3 = 20;
                    ButtonController buttonController3 = selectedButton.relatedButtonDown;
                    while (num3 > 0 && buttonController3.isDeactivated && buttonController3.relatedButtonDown is not null)
                    {
                        buttonController3 = buttonController3.relatedButtonDown;
                        num3--;
                    }

                    if (buttonController3 is not null && !buttonController3.isDeactivated)
                    {
                        selectedButton.isSelected = false;
                        buttonController3.isSelected = true;
                    }
                }
            }
            else
            {
                NextButtonSelected();
            }
        }
        else if (verticalInputForButtons < 0f || RG.input.GetButtonDown(RgInputManager.GameButtonType.Up))
        {
            if (selectedButton is not null && selectedButton.relatedButtonUp is not null)
            {
                if (!selectedButton.relatedButtonUp.isDeactivated)
                {
                    selectedButton.isSelected = false;
                    selectedButton.relatedButtonUp.isSelected = true;
                }
                else
                {
                    int num4 = 20;
                    ButtonController buttonController4 = selectedButton.relatedButtonUp;
                    while (num4 > 0 && buttonController4.isDeactivated && buttonController4.relatedButtonUp is not null)
                    {
                        buttonController4 = buttonController4.relatedButtonUp;
                        num4--;
                    }

                    if (buttonController4 is not null && !buttonController4.isDeactivated)
                    {
                        selectedButton.isSelected = false;
                        buttonController4.isSelected = true;
                    }
                }
            }
            else
            {
                PreviousButtonSelected();
            }
        }

        if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Back) && !RG.input.isMenuButtonClickedThisFrame)
        {
            RG.input.isMenuButtonClickedThisFrame = true;
            Back();
        }
    }

    private System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> GetMenuButtons()
    {
        UnityEngine.Debug.Log("GetMenuButtons");
        buttons = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        System.Collections.Generic.List<ButtonController> list = new System.Collections.Generic.List<ButtonController>();
        list.Add(AddButton("button.new_game", delegate
        {
            RG.gm.mainMenuManager.RunNewGameOrContinue();
        }));
        list.Add(AddButton("button.settings", delegate
        {
            SetActiveGroup(1);
            onSettingsOpen?.Invoke();
        }));
        list.Add(AddButton("button.credits", delegate
        {
            GameManager.instance.DisplayCredits();
        }));
        if (RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.OfflineEvent)
        {
            list.Add(AddButton("button.exit", delegate
            {
                RG.gm.popupController.DisplayPopup("", RG.Trns("popup.exit"));
                RG.gm.popupController.SetYesNoButtons(delegate
                {
                    UnityEngine.Application.Quit();
                }, isNoSelected: false);
                if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo)
                {
                    RG.gm.popupController.wishlistButtonOnExit.gameObject.SetActive(value: true);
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
                    RG.gm.popupController.backgroundSpriteRenderer.sprite = RG.gm.popupController.backgroundSprites[5];
                }
            }));
        }

        buttons.Add(list);
        System.Collections.Generic.List<ButtonController> settingsButtons = GetSettingsButtons();
        buttons.Add(settingsButtons);
        System.Collections.Generic.List<ButtonController> languageButtons = GetLanguageButtons();
        buttons.Add(languageButtons);
        return buttons;
    }

    private System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> GetHomeRoomButtons()
    {
        UnityEngine.Debug.Log("GetHomeRoomButtons");
        buttons = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        System.Collections.Generic.List<ButtonController> list = new System.Collections.Generic.List<ButtonController>();
        list.Add(AddButton("button.resume", delegate
        {
            GameManager.hrManager.CloseMenu();
        }));
        list.Add(AddButton("button.settings", delegate
        {
            onSettingsOpen?.Invoke();
            SetActiveGroup(1);
        }));
        list.Add(AddButton("button.main_menu", delegate
        {
            GameManager.instance.GoToMainMenu();
        }));
        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo)
        {
            list.Add(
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
            UnityEngine.ColorUtility.TryParseHtmlString("#6ADBD6", out UnityEngine.Color color);
            list[^1].mainColor = color;
        }

        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.OfflineEvent)
        {
            list.Add(AddButton("button.settings.language", delegate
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

        buttons.Add(list);
        System.Collections.Generic.List<ButtonController> settingsButtons = GetSettingsButtons();
        buttons.Add(settingsButtons);
        System.Collections.Generic.List<ButtonController> languageButtons = GetLanguageButtons();
        buttons.Add(languageButtons);
        return buttons;
    }

    private System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> GetLevelRoomButtons()
    {
        UnityEngine.Debug.Log("GetLevelRoomButtons");
        buttons = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        System.Collections.Generic.List<ButtonController> list = new System.Collections.Generic.List<ButtonController>();
        list.Add(AddButton("button.resume", delegate
        {
            GameManager.lm.CloseLevelMenu();
        }));
        list.Add(AddButton("button.restart", delegate
        {
            LevelManager.levelIsNotLoaded = true;
            RG.gm.levelManager.CloseLevelMenu();
            StartCoroutine(GameManager.instance.goToSceneWithTransition(GameManager.GameScene.LevelGameplayScene, UnityEngine.Color.black, UnityEngine.Color.black, () =>
            {
                RG.gm.cameraController.StartChromaticAberration(intro: false);
            }));
        }));
        list.Add(AddButton("button.abort", delegate
        {
            GameManager.lm.CloseLevelMenu();
            LevelManager.levelIsNotLoaded = true;
            GameManager.instance.GoToScene(GameManager.GameScene.TheHomeRoomScene);
        }));
        customButtonAbort = list[^1];
        list.Add(AddButton("button.settings", delegate
        {
            onSettingsOpen?.Invoke();
            SetActiveGroup(1);
        }));
        list.Add(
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
        this.customButtonGoToHome = list[^1];
        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo)
        {
            list.Add(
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
            list[^1].mainColor = color;
        }

        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.OfflineEvent)
        {
            list.Add(AddButton("button.settings.language", delegate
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

        buttons.Add(list);
        System.Collections.Generic.List<ButtonController> settingsButtons = GetSettingsButtons();
        buttons.Add(settingsButtons);
        System.Collections.Generic.List<ButtonController> languageButtons = GetLanguageButtons();
        buttons.Add(languageButtons);
        return buttons;
    }

    private void UpdateLanguage(Language language)
    {
        RG.data.settingsLanguage = language;
        isDirtySettings = true;
        SetActiveGroup(1);
    }

    private System.Collections.Generic.List<ButtonController> GetLanguageButtons()
    {
        System.Collections.Generic.List<ButtonController> list = new System.Collections.Generic.List<ButtonController>();
        list.Add(AddButton("English", delegate
        {
            UpdateLanguage(Language.English);
        }, -1, keyIsValue: true));
        list.Add(AddButton("French", delegate
        {
            UpdateLanguage(Language.French);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Italian", delegate
        {
            UpdateLanguage(Language.Italian);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Deutsch", delegate
        {
            UpdateLanguage(Language.Deutsch);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Spanish", delegate
        {
            UpdateLanguage(Language.Spanish);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Japanese", delegate
        {
            UpdateLanguage(Language.Japanese);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Chinese", delegate
        {
            UpdateLanguage(Language.Chinese);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Russian", delegate
        {
            UpdateLanguage(Language.Russian);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Polish", delegate
        {
            UpdateLanguage(Language.Polish);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Portugese", delegate
        {
            UpdateLanguage(Language.Portugal);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Turkish", delegate
        {
            UpdateLanguage(Language.Turkish);
        }, -1, keyIsValue: true));
        list.Add(AddButton("Korean", delegate
        {
            UpdateLanguage(Language.Korean);
        }, -1, keyIsValue: true));
        for (int i = 0; i < list.Count; i++)
        {
            list[i].mainPositionX = ((i % 2 == 0) ? (-50) : 50);
            list[i].hardcodedYPosition = -1f * offsetBetweenButtons * UnityEngine.Mathf.Floor((float)i * 0.5f) + 50f;
        }

        list.Add(AddButton("button.back", delegate
        {
            SetActiveGroup(1);
        }));
        list[^1].hardcodedYPosition = -1f * offsetBetweenButtons * UnityEngine.Mathf.Floor(6.5f) + 50f;
        return list;
    }

    private System.Collections.Generic.List<ButtonController> GetSettingsButtons()
    {
        System.Collections.Generic.List<ButtonController> list = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> list2 = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> list3 = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> list4 = new System.Collections.Generic.List<ButtonController>();
        System.Collections.Generic.List<ButtonController> list5 = new System.Collections.Generic.List<ButtonController>();
        list.Add(AddButton("button.settings.music", delegate
        {
        }));
        ButtonController musicButton = list[^1];
        musicButton.SetSlider();
        musicButton.updateButtonState = delegate
        {
            musicButton.UpdateSettingButtonValue((UnityEngine.Mathf.Round(RG.data.settingsMusic * 10f)).ToString() ?? "");
            musicButton.UpdateSlider(RG.data.settingsMusic);
        };
        musicButton.sliderAction = delegate (float value)
        {
            isDirtySettings = true;
            RG.data.settingsMusic = value;
            musicButton.UpdateSettingButtonValue((UnityEngine.Mathf.Round(RG.data.settingsMusic * 10f)).ToString() ?? "");
        };
        list3.Add(list[^1]);
        list.Add(AddButton("button.settings.sfx", delegate
        {
        }));
        ButtonController sfxButton = list[^1];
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
        list3.Add(list[^1]);
        list.Add(AddButton("button.settings.toggle_to_clean", delegate
        {
        }));
        ButtonController toggleButton = list[^1];
        toggleButton.updateButtonState = delegate
        {
            toggleButton.UpdateSettingButtonValue(RG.data.css.toggleToClean ? ButtonController.ButtonSettingState.ToggleOff : ButtonController.ButtonSettingState.ToggleOn);
        };
        toggleButton.buttonAction = delegate
        {
            isDirtySettings = true;
            RG.data.css.toggleToClean = !RG.data.css.toggleToClean;
            toggleButton.UpdateSettingButtonValue(RG.data.css.toggleToClean ? ButtonController.ButtonSettingState.ToggleOff : ButtonController.ButtonSettingState.ToggleOn);
        };
        list5.Add(list[^1]);
        list.Add(AddButton("button.settings.gamepad_speed", delegate
        {
        }));
        ButtonController gamepadSpeedButton = list[^1];
        gamepadSpeedButton.SetSlider();
        gamepadSpeedButton.updateButtonState = delegate
        {
            gamepadSpeedButton.UpdateSettingButtonValue(((float)System.Math.Round((double)RG.data.settingsGamepadSpeed, 2)).ToString(System.Globalization.CultureInfo.InvariantCulture));
            gamepadSpeedButton.UpdateSlider(UnityEngine.Mathf.InverseLerp(0.5f, 1.5f, RG.data.settingsGamepadSpeed));
        };
        gamepadSpeedButton.sliderAction = delegate (float value)
        {
            isDirtySettings = true;
            RG.data.settingsGamepadSpeed = UnityEngine.Mathf.Lerp(0.5f, 1.5f, value);
            gamepadSpeedButton.UpdateSettingButtonValue(((float)System.Math.Round((double)RG.data.settingsGamepadSpeed, 2)).ToString(System.Globalization.CultureInfo.InvariantCulture));
        };
        list5.Add(list[^1]);
        list.Add(AddButton("button.settings.crt", delegate
        {
        }));
        ButtonController crtButton = list[^1];
        crtButton.updateButtonState = delegate
        {
            UnityEngine.Debug.Log("updateButtonState crt. 1 = off " + RG.data.saveData.settings_crt);
            crtButton.UpdateSettingButtonValue(
                RG.data.saveData.settings_crt > 0.99f
                    ? ButtonController.ButtonSettingState.ToggleOff
                    : ButtonController.ButtonSettingState.ToggleOn);
        };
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
        list4.Add(crtButton);
        list.Add(AddButton("button.settings.fullscreen", delegate
        {
        }));
        ButtonController fullscreenButton = list[^1];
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
        list4.Add(fullscreenButton);
        list.Add(AddButton("button.settings.language", delegate
        {
            SetActiveGroup(2);
        }));
        list2.Add(list[^1]);
        list.Add(AddButton("button.mode.zen", delegate
        {
        }));
        this.zenModeButton = list[^1];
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
        list2.Add(this.zenModeButton);
        list.Add(AddButton("ui.settings.sign.controls", delegate
        {
            RG.gm.popupController.DisplayPopup(RG.Trns("ui.settings.sign.controls"), "");
            RG.gm.popupController.ShowControl();
        }));
        list5.Add(list[^1]);
        if (RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.OfflineEvent)
        {
            list.Add(AddButton("button.settings.delete_save", delegate
            {
                RG.gm.popupController.DisplayPopup("", RG.Trns("popup.delete_save"));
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
            UnityEngine.ColorUtility.TryParseHtmlString("#FFB6CB", out UnityEngine.Color color);
            list[^1].mainColor = color;
            list2.Add(list[^1]);
        }

        list.Add(AddButton("button.back", delegate
        {
            if (isDirtySettings)
            {
                RG.data.Save("save data after updating the settings");
            }

            Back();
        }));
        System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> list6 = new System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>>();
        list6.Add(list2);
        list6.Add(list4);
        list6.Add(list5);
        System.Collections.Generic.List<System.Collections.Generic.List<ButtonController>> list7 = list6;
        list7[1].AddRange(list3);
        System.Collections.Generic.List<string> list8 = new System.Collections.Generic.List<string>
        {
            "ui.settings.sign.gameplay",
            "ui.settings.sign.audio",
            "ui.settings.sign.controls"
        };
        float num = 103f;
        float num2 = UnityEngine.Mathf.Round((float)list7.Count * 0.5f - 0.5f) * -1f * num;
        for (int i = 0; i < list8.Count; i++)
        {
            UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(textSignPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
            gameObject.transform.parent = settingsObjects.transform;
            gameObject.transform.localPosition = new UnityEngine.Vector3((float)i * num + num2, firstButtonYPosition + offsetBetweenButtons + 3f + settingsButtonsYOffset);
            TMPro.TextMeshProUGUI componentInChildren = gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            if (componentInChildren != null)
            {
                UnityEngine.Localization.Components.LocalizeStringEvent localizeStringEvent = componentInChildren.GetComponent<UnityEngine.Localization.Components.LocalizeStringEvent>();
                if (localizeStringEvent == null)
                {
                    localizeStringEvent = componentInChildren.gameObject.AddComponent<UnityEngine.Localization.Components.LocalizeStringEvent>();
                }

                localizeStringEvent.StringReference.SetReference(LocalizeHelper.mainLocalTableName, list8[i]);
                localizeStringEvent.OnUpdateString.RemoveAllListeners();
                localizeStringEvent.OnUpdateString.AddListener(delegate (string value)
                {
                    componentInChildren.text = value;
                });
                localizeStringEvent.RefreshString();
            }
        }

        firstSettingsButton = list7[0][0];
        int num3 = 0;
        for (int j = 0; j < list7.Count; j++)
        {
            for (int k = 0; k < list7[j].Count; k++)
            {
                list7[j][k].mainPositionX = (float)j * num + num2 - 7f;
                list7[j][k].hardcodedYPosition = -(float)k * (offsetBetweenButtons + 3f) + firstButtonYPosition + settingsButtonsYOffset;
                if (j + 1 < list7.Count && k < list7[j + 1].Count)
                {
                    list7[j][k].relatedButtonRight = list7[j + 1][k];
                }

                if (j - 1 >= 0 && k < list7[j - 1].Count)
                {
                    list7[j][k].relatedButtonLeft = list7[j - 1][k];
                }

                if (k + 1 < list7[j].Count)
                {
                    list7[j][k].relatedButtonDown = list7[j][k + 1];
                }
                else
                {
                    list7[j][k].relatedButtonDown = list[^1];
                }

                if (k - 1 >= 0)
                {
                    list7[j][k].relatedButtonUp = list7[j][k - 1];
                }
                else
                {
                    list7[j][k].relatedButtonUp = list[^1];
                }

                list[^1].relatedButtonDown = firstSettingsButton;
                list[^1].relatedButtonUp = list7[1][list7[1].Count - 1];
            }

            num3 = UnityEngine.Mathf.Max(list7[j].Count, num3);
        }

        list[^1].hardcodedYPosition = -1 * (num3 + 1) * offsetBetweenButtons + firstButtonYPosition + settingsButtonsYOffset;
        return list;
    }

    private void Back()
    {
        if (currentActiveButtonGroupIndex != 0)
        {
            onSettingsBack?.Invoke();
            SetActiveGroup(0);
            RG.gm.hudManager.UpdateHelpInfo();
            return;
        }

        if (RG.gm.currentGameScene == GameManager.GameScene.TheHomeRoomScene && RG.gm.homeRoomManager.homeRoomMenuButtons.activeInHierarchy)
        {
            RG.gm.homeRoomManager.CloseMenu();
        }

        if (RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene && RG.gm.levelManager.isMenuOpened)
        {
            RG.gm.levelManager.CloseLevelMenu();
        }
    }

    private ButtonController AddButton(string key, System.Action action, int index = -1, bool keyIsValue = false)
    {
        ButtonController component = UnityEngine.Object.Instantiate(buttonPrefab, new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Quaternion.identity).GetComponent<ButtonController>();
        component.gameObject.transform.SetParent(buttonsParent.transform);
        if (keyIsValue)
        {
            component.buttonMainText.text = key;
        }
        else
        {
            component.UpdateTextByKey(key);
        }

        component.isHidden = false;
        component.buttonAction = action;
        component.mainPositionX = 0f;
        component.doUpdateFontMaterialFixOnUpdate = true;

        return component;
    }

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
            nextIndex = selectedIndex == selectedButtonGroup.Count - 1 ? 0 : selectedIndex + 1;

            if (selectedButtonGroup[selectedIndex].hardcodedNextIndex > -1)
            {
                nextIndex = selectedButtonGroup[selectedIndex].hardcodedNextIndex;

                hardcodedUsed = true;
            }

            selectedButtonGroup[selectedIndex].isSelected = false;
        }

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

        selectedButtonGroup[nextIndex].isSelected = true;
    }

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
            nextIndex = selectedIndex == 0 ? selectedButtonGroup.Count - 1 : selectedIndex - 1;

            if (selectedButtonGroup[selectedIndex].hardcodedPreviousIndex > -1)
            {
                nextIndex = selectedButtonGroup[selectedIndex].hardcodedPreviousIndex;
                hardcodedUsed = true;
            }

            selectedButtonGroup[selectedIndex].isSelected = false;
        }

        var deactivatedBreak = 20;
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

    public void SetActiveGroup(int buttonGroupIndex)
    {
        if (buttonGroupIndex == 1 && currentActiveButtonGroupIndex != 2)
        {
            // When entering the settings menu, reset this.
            isDirtySettings = false;
        }

        settingsObjects.SetActive(buttonGroupIndex == 1);
        currentActiveButtonGroupIndex = buttonGroupIndex;
        for (int i = 0; i < buttons.Count; i++)
        {
            for (int j = 0; j < buttons[i].Count; j++)
            {
                buttons[i][j].isHidden = true;
                buttons[i][j].transform.position += UnityEngine.Vector3.left * 1000f;
            }
        }

        if (buttonGroupIndex == -1)
        {
            selectedButtonGroup = null;
            return;
        }

        bool flag = false;
        for (int k = 0; k < buttons[buttonGroupIndex].Count; k++)
        {
            ButtonController buttonController = buttons[buttonGroupIndex][k];
            buttonController.isHidden = false;
            buttonController.ignoreIsSliderPressedThisFrame = true;
            buttonController.isSliderPressed = false;
            buttonController.updateButtonState?.Invoke();
            float num = ((firstButtonYPosition != -1f) ? firstButtonYPosition : 0f);
            float num2 = ((offsetBetweenButtons != -1f) ? offsetBetweenButtons : 0f);
            buttonController.transform.localPosition = new UnityEngine.Vector3(buttonController.mainPositionX, float.IsNaN(buttonController.hardcodedYPosition) ? ((0f - (float)k) * num2 + num) : buttonController.hardcodedYPosition, 0f);
            if (buttonController.isSelected)
            {
                flag = true;
            }
        }

        if (!flag && buttons[buttonGroupIndex].Count > 0)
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

        selectedButtonGroup = buttons[buttonGroupIndex];
    }
}
