/*
 * Drives one shared popup that follows the camera and is reused for messages, yes/no questions,
 * level results, controls help, credits and the demo-end wishlist screen. DisplayPopup must be
 * called first: it resets the popup to a single OK message, clearing flags and texts and restoring
 * the default OK action. Callers then call one of the Set or Show methods to change buttons,
 * background and closing rules. Update reads input while the popup is visible to close it, run the
 * OK action, move the button selection and scroll the credits. ClosePopup hides the content and
 * tells GameManager and the input manager that the popup is gone.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{
    public TextMeshProUGUI textFieldHeader;
    public TextMeshProUGUI popupMiniQuestionText;
    public TextMeshProUGUI demoEndText;
    public TextMeshProUGUI demoEndAltText2;
    public TextMeshProUGUI levelDoneText;
    public TextMeshProUGUI levelDoneCoinsRewardText;
    public TextMeshProUGUI levelDoneRewardAltText;
    public ButtonController ButtonYes;
    public ButtonController ButtonOk;
    public ButtonController ButtonNo;
    public SpriteRenderer backgroundSpriteRenderer;
    public List<Sprite> backgroundSprites;
    public GameObject contentToDisplay;
    public ButtonController wishlistButtonOnEnd;
    public ButtonController wishlistButtonOnExit;

    public GameObject textCredits;
    public ScrollRect scrollRectCredits;
    public float scrollSpeed = 10f;
    public float vertGamepadValue;

    //stats
    public GameObject statRewardPanel;
    public GameObject moneyCoinsGo;
    
    //controls
    public GameObject controlKeyboard;
    public GameObject controlXbox;
    public GameObject controlPs;
    public List<TextMeshProUGUI> buttonsXboxTexts;
    public List<TextMeshProUGUI> buttonsPsTexts;
    public TextMeshProUGUI controlKeyboardText;
    
    /// <summary>
    /// When true, the Action button no longer closes the popup. Back, Menu and an allowed Space
    /// still reach the close path in Update.
    /// </summary>
    private bool doNotClosePopupByAction = false;
    /// <summary>
    /// Remembers whether Yes or No was selected before the selection moved down to the exit
    /// wishlist button, so moving back up restores the same choice.
    /// </summary>
    private bool yesWasSelectedOnExitPopup = false;
    /// <summary>
    /// Set by DisplayPopup and cleared in LateUpdate, so it can only block the input check of the
    /// frame in which the popup was opened.
    /// </summary>
    private bool skipAction;
    /// <summary>
    /// When true and the OK button is visible, every closing input runs the OK button's action
    /// instead of just closing. ShowLevelStats relies on this so its callback always runs.
    /// </summary>
    private bool forceOkButtonActionOnBackEscape;
    private RectTransform headerTextRectTransform;
    /// <summary>
    /// Lets Space close the popup. Only ShowLevelStats turns it on, and DisplayPopup turns it off
    /// again.
    /// </summary>
    private bool spaceAlowed;

    private void Awake()
    {
        // Cached here because DisplayPopup and SetDemoEndWishlistSettings resize the header
        // through it. A popup opened before this Awake has run would have no RectTransform to use.
        headerTextRectTransform = textFieldHeader.gameObject.GetComponent<RectTransform>();
    }

    private void Start()
    {
        // The popup starts hidden. The end wishlist button stays off until
        // SetDemoEndWishlistSettings enables it.
        contentToDisplay.SetActive(false);
        wishlistButtonOnEnd.gameObject.SetActive(false);

        // Only demo builds recolour and relabel both wishlist buttons. Other builds keep the
        // colours and texts set on the prefab.
        if (GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo)
        {
            Color demoButtonColor;
            ColorUtility.TryParseHtmlString("#6ADBD6", out demoButtonColor);
            
            wishlistButtonOnEnd.mainColor = demoButtonColor;
            wishlistButtonOnEnd.UpdateTextByKey("button.wishlist");
            wishlistButtonOnExit.mainColor = demoButtonColor;
            wishlistButtonOnExit.UpdateTextByKey("button.wishlist");
        }

        ButtonOk.UpdateTextByKey("button.ok");
        ButtonYes.UpdateTextByKey("button.yes");
        ButtonNo.UpdateTextByKey("button.cancel");
        
        // Default actions for No and OK just close the popup. Yes has no real action until
        // SetYesNoButtons replaces it.
        ButtonNo.buttonAction = () =>
        {
            ClosePopup();
        };
        ButtonOk.buttonAction = () =>
        {
            ClosePopup();
        };
        ButtonYes.buttonAction = () =>
        {
            Debug.LogWarning("No Assigned Action");
        };
    }

    private void Update()
    {
        if (contentToDisplay.activeSelf)
        {
            // The popup is moved to the camera's x and y on every frame so it stays on screen.
            // Building the vector from two values puts z at 0.
            Vector3 cameraPos = RG.gm.cameraController.transform.position;
            contentToDisplay.transform.position = new Vector3(cameraPos.x, cameraPos.y);
            
            // Input press action
            if ((RG.input.GetButtonDown(RgInputManager.GameButtonType.Action)
               && !doNotClosePopupByAction)
               || RG.input.GetButtonDown(RgInputManager.GameButtonType.Back)
               || RG.input.GetButtonDown(RgInputManager.GameButtonType.Menu)
               || (spaceAlowed && Input.GetKeyDown(KeyCode.Space)))
            {
                if (!skipAction)
                {
                    // Closing a level-stats popup runs OK's action, which calls the caller's
                    // callback and then closes. All other popups just close.
                    if (forceOkButtonActionOnBackEscape
                       && ButtonOk.gameObject.activeSelf)
                    {
                        ButtonOk.buttonAction();
                    }
                    else
                    {
                        ClosePopup();
                    }
                }
            }

            // Input switch right 2 buttons ok + wishlist
            if (ButtonOk.gameObject.activeSelf
               && wishlistButtonOnEnd.gameObject.activeSelf
               && Mathf.Abs(RG.input.GetHorizontalInputForButtons()) > 0.5f)
            {
                if (ButtonOk.isSelected)
                {
                    ButtonOk.isSelected = false;
                    wishlistButtonOnEnd.isSelected = true;
                }
                else
                {
                    ButtonOk.isSelected = true;
                    wishlistButtonOnEnd.isSelected = false;
                }
            }

            // Input switch left 2 buttons yes + no + wishlist
            if (ButtonNo.gameObject.activeSelf
               && ButtonYes.gameObject.activeSelf)
            {
                float verticalInput = RG.input.GetVerticalInputForButtons();

                // Horizontal input swaps between Yes and No. It also clears the exit wishlist
                // button, so only one button stays selected.
                if (Mathf.Abs(RG.input.GetHorizontalInputForButtons()) > 0.5f)
                {
                    if (ButtonNo.isSelected)
                    {
                        ButtonNo.isSelected = false;
                        ButtonYes.isSelected = true;
                    }
                    else
                    {
                        ButtonNo.isSelected = true;
                        ButtonYes.isSelected = false;
                    }

                    if (wishlistButtonOnExit.gameObject.activeInHierarchy)
                    {
                        wishlistButtonOnExit.isSelected = false;
                    }
                }
                else if (Mathf.Abs(verticalInput) > 0.5f
                        && wishlistButtonOnExit.gameObject.activeInHierarchy)
                {
                    if (wishlistButtonOnExit.isSelected)
                    {
                        wishlistButtonOnExit.isSelected = false;
                        if (yesWasSelectedOnExitPopup)
                        {
                            ButtonYes.isSelected = true;
                        }
                        else
                        {
                            ButtonNo.isSelected = true;
                        }
                    }
                    else if (ButtonYes.isSelected || ButtonNo.isSelected)
                    {
                        wishlistButtonOnExit.isSelected = true;

                        // This must be saved before Yes and No are cleared, or the choice to
                        // restore would be lost.
                        yesWasSelectedOnExitPopup = ButtonYes.isSelected;
                        ButtonYes.isSelected = false;
                        ButtonNo.isSelected = false;
                    }
                }
            }

            // The credits scroll takes the analog axis first. For example, an axis value of 0.5 at
            // a 0.016 s frame moves the scroll by 0.008 of its height. Only when the axis is near
            // zero does the inverted button input scroll ten times faster. Both results are
            // clamped to the 0..1 range.
            if (scrollRectCredits.gameObject.activeSelf)
            {
                var axisInput = RG.input.GetAxis(RgInputManager.AxesType.Vertical);
                var vertInputForBtn = -RG.input.GetVerticalInputForButtons();
                vertGamepadValue = axisInput;
                
                if (Mathf.Abs(axisInput) > 0.01f)
                {
                    float newPosition = scrollRectCredits.verticalNormalizedPosition + (axisInput * Time.deltaTime);
                    scrollRectCredits.verticalNormalizedPosition = Mathf.Clamp01(newPosition);
                }
                else if (Mathf.Abs(vertInputForBtn) > 0.5f)
                {
                    float newPosition = scrollRectCredits.verticalNormalizedPosition + (vertInputForBtn * 10f * Time.deltaTime);
                    scrollRectCredits.verticalNormalizedPosition = Mathf.Clamp01(newPosition);
                }
            }
        }
    }

    private void LateUpdate()
    {
        // Runs after every Update of the frame, so a skip requested by DisplayPopup lasts for at
        // most one frame.
        skipAction = false;
    }

    /// <summary>
    /// Editor context-menu helpers open sample popups through the same call order used in the game:
    /// DisplayPopup first, then the Set method.
    /// </summary>
    [ContextMenu("DebugDemoEndWishlistSettingsShop")]
    public void DebugDemoEndWishlistSettingsShop()
    {
        RG.gm.popupController.DisplayPopup(RG.Trns("popup.job_done"), "");
        RG.gm.popupController.SetDemoEndWishlistSettings(true, true);
    }
    [ContextMenu("DebugDemoEndWishlistSettingsGarage")]
    public void DebugDemoEndWishlistSettingsGarage()
    {
        RG.gm.popupController.DisplayPopup(RG.Trns("popup.job_done"), "");
        RG.gm.popupController.SetDemoEndWishlistSettings(true, false);
    }

    [ContextMenu("DebugMiniCd")]
    public void DebugMiniCd()
    {
        RG.gm.popupController.DisplayPopup("", RG.Trns("popup.play_cd_question"));
        RG.gm.popupController.SetYesNoButtons(() =>
        {
            RG.gm.musicPlayer.PlayCd(BonusType.CdDisc3WOH, true);
        });
    }

    [ContextMenu("DebugMiniExit")]
    public void DebugMiniExit()
    {
        RG.gm.popupController.DisplayPopup("", RG.Trns("popup.exit"));
        RG.gm.popupController.SetYesNoButtons(() =>
        {
            Application.Quit();
        });
    }

    [ContextMenu("DebugMiniDeleteSave")]
    public void DebugMiniDeleteSave()
    {
        RG.gm.popupController.DisplayPopup("", RG.Trns("popup.delete_save"));
        RG.gm.popupController.SetYesNoButtons(() =>
        {
            Application.Quit();
        });
    }

    
    /// <summary>
    /// Puts the popup into its base state: header width 178, OK-only buttons at y -66, the default
    /// background, empty stat and demo texts, every special flag cleared, and an OK action that
    /// just closes. Call this before any Set or Show method, because it overwrites what they
    /// configure.
    /// </summary>
    public void DisplayPopup(string header, string body)
	{
        textFieldHeader.text = header;
        headerTextRectTransform.sizeDelta = new Vector2(178, headerTextRectTransform.sizeDelta.y);
        popupMiniQuestionText.text = body;
        contentToDisplay.SetActive(true);
        GameManager.isPopupOpened = true;
        ButtonNo.gameObject.SetActive(false);
        ButtonOk.gameObject.SetActive(true);
        ButtonOk.isSelected = true;
        ButtonYes.gameObject.SetActive(false);
        wishlistButtonOnEnd.gameObject.SetActive(false);
        wishlistButtonOnExit.gameObject.SetActive(false);
        controlXbox.SetActive(false);
        controlKeyboard.SetActive(false);
        controlPs.SetActive(false);
        textCredits.SetActive(false);

        doNotClosePopupByAction = false;
        forceOkButtonActionOnBackEscape = false;
        spaceAlowed = false;


        backgroundSpriteRenderer.sprite = backgroundSprites[1]; //default background for popups
        ButtonNo.transform.localPosition = new Vector3(ButtonNo.transform.localPosition.x, -66, 0);
        ButtonOk.transform.localPosition = new Vector3(ButtonOk.transform.localPosition.x, -66, 0);
        ButtonYes.transform.localPosition = new Vector3(ButtonYes.transform.localPosition.x, -66, 0);
        demoEndText.text = "";
        demoEndAltText2.text = "";
        levelDoneText.text = "";

        ButtonOk.buttonAction = () =>
        {
            ClosePopup();
        };

        //disable 1 frame to avoid input press propagation
        skipAction = true;
    }

    /// <summary>
    /// Fills the level-done texts and replaces OK's action with the caller's callback followed by a
    /// close. The Action key alone can no longer close the popup, so Back, Menu, Space or the OK
    /// button are the ways out. Each of them runs the callback, because
    /// forceOkButtonActionOnBackEscape is set. The stat panel is hidden again only by ClosePopup.
    /// </summary>
    public void ShowLevelStats(string stats, System.Action buttonAction, string rewardString, string altReward, bool showMoneyCoins)
    {
        levelDoneText.text = stats;
        statRewardPanel.SetActive(true);
        levelDoneCoinsRewardText.text = rewardString;
        moneyCoinsGo.SetActive(showMoneyCoins);
        levelDoneRewardAltText.text = altReward;

        ButtonOk.gameObject.SetActive(true);
        ButtonOk.buttonAction = () =>
        {
            buttonAction();
            ClosePopup();
        };
        // OK moves lower, to y -88, than the -66 set by DisplayPopup.
        ButtonOk.transform.localPosition = new Vector3(ButtonOk.transform.localPosition.x, -88, 0);

        //sprites
        backgroundSpriteRenderer.sprite = backgroundSprites[0];

        //other
        doNotClosePopupByAction = true;
        forceOkButtonActionOnBackEscape = true;
        spaceAlowed = true;
	}

    //CONTROL
    public void ShowControl()
    {
        //PS
        if (RG.input.IsGamepadMode())
        {
            if (RG.input.IsGamepadPS())
            {
                const string white = "<sprite=10>";
                const string black = "<sprite=11>";
                controlPs.SetActive(true);
                buttonsPsTexts[0].text = white + RG.Trns("control.spray");               // lsd
                buttonsPsTexts[1].text = "<sprite=12>" + RG.Trns("control.switch.tool"); // rsd
                buttonsPsTexts[2].text = "<sprite=0>" + RG.Trns("info.clean_mode");      // rs
                buttonsPsTexts[3].text = "<sprite=3>" + RG.Trns("control.alt.spray");    // l1
                buttonsPsTexts[4].text = "<sprite=1>" + RG.Trns("control.highlight");    // l2
                buttonsPsTexts[5].text = "<sprite=2>" + RG.Trns("control.spray");        // r1
                buttonsPsTexts[6].text = RG.Trns("control.move.crosshair");
                buttonsPsTexts[7].text = black + RG.Trns("control.alt.spray");           // r2
                buttonsPsTexts[8].text = "<sprite=13>" + RG.Trns("control.run");         // a
                buttonsPsTexts[9].text = RG.Trns("control.move");
            }
            //XBOX
            else
            {
                const string black = "<sprite=9>";
                const string white = "<sprite=8>";
                controlXbox.SetActive(true);
                buttonsXboxTexts[0].text = white + RG.Trns("control.spray");               // lsd
                buttonsXboxTexts[1].text = "<sprite=14>" + RG.Trns("control.switch.tool"); // rsd
                buttonsXboxTexts[2].text = "<sprite=7>" + RG.Trns("info.clean_mode");      // rs
                buttonsXboxTexts[3].text = "<sprite=5>" + RG.Trns("control.alt.spray");    // lb
                buttonsXboxTexts[4].text = "<sprite=6>" + RG.Trns("control.highlight");    // lt       
                buttonsXboxTexts[5].text = "<sprite=4>" + RG.Trns("control.spray");        // rb
                buttonsXboxTexts[6].text = RG.Trns("control.move.crosshair"); 
                buttonsXboxTexts[7].text = black + RG.Trns("control.alt.spray");           // rt
                buttonsXboxTexts[8].text = "<sprite=15>" + RG.Trns("control.run");         // x
                buttonsXboxTexts[9].text = RG.Trns("control.move"); 
            }
        }
        //KEYBOARD
        else
        {
            controlKeyboard.SetActive(true);
            const string separator = " - ";
            // The first line assigns the text and the following lines append to it. Each line ends
            // with a newline, and the key and its action are joined by the separator.
            controlKeyboardText.text = RG.Trns("ui.mouse.lmb")           + separator + RG.Trns("control.spray")        + "\n";
            controlKeyboardText.text += RG.Trns("ui.mouse.rmb")          + separator + RG.Trns("control.alt.spray")    + "\n";
            controlKeyboardText.text += "1-7 / " + RG.Trns("ui.mouse.wheel") + separator + RG.Trns("control.select.tool") + "\n";
            controlKeyboardText.text += "E"                                 + separator + RG.Trns("control.select.tool") + "\n";
            controlKeyboardText.text += "Shift"                             + separator + RG.Trns("control.run")          + "\n";
            controlKeyboardText.text += "Tab"                               + separator + RG.Trns("control.highlight")    + "\n";
            controlKeyboardText.text += "R"                                 + separator + RG.Trns("info.clean_mode")      + "\n";
            controlKeyboardText.text += RG.Trns("ui.keyboard.wasd")          + separator + RG.Trns("control.move")          + "\n";
        }

        backgroundSpriteRenderer.sprite = backgroundSprites[6]; //"headline and 1 button"
    }

    /// <summary>
    /// Replaces OK with Yes and No. Yes runs the given action and then closes. No keeps its close
    /// action from Start. The Action key stops closing the popup, and Back or Menu close it without
    /// running the Yes action. Pass isNoSelected to put the initial selection on No instead of Yes.
    /// </summary>
    public void SetYesNoButtons(System.Action yesButtonAction, bool isNoSelected = false)
    {
        ButtonYes.buttonAction = () => 
		{
			yesButtonAction();
			ClosePopup();
		};
        ButtonNo.gameObject.SetActive(true);
        ButtonOk.gameObject.SetActive(false);
        ButtonYes.gameObject.SetActive(true);
        if (isNoSelected)
        {
            ButtonNo.isSelected = true;
            ButtonYes.isSelected = false;
        }
        else
        {
            ButtonNo.isSelected = false;
            ButtonYes.isSelected = true;
        }
        
        // Yes and No sit at y 20, higher than the -66 that DisplayPopup uses.
        ButtonNo.transform.localPosition = new Vector3(ButtonNo.transform.localPosition.x, 20, 0);
        ButtonYes.transform.localPosition = new Vector3(ButtonYes.transform.localPosition.x, 20, 0);

        //sprites
        backgroundSpriteRenderer.sprite = backgroundSprites[4]; //"yes and no buttons"

		//other
		doNotClosePopupByAction = true;
	}

    public void SetDemoEndWishlistSettings(bool isDebugForced = false, bool isShop = false)
    {
        // Does nothing outside Demo, OfflineEvent and MainSkuDemo builds unless isDebugForced is
        // set. OfflineEvent builds get the demo texts but not the wishlist button.
        if (isDebugForced == false
        && !(GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo
             || GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.OfflineEvent
             || GameManager.instance.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo))
        {
            return;
        }
        
		doNotClosePopupByAction = true;

        backgroundSpriteRenderer.sprite = backgroundSprites[3]; //demo end screen bg

        // The header shrinks from 178 to 70 wide on the demo end screen.
        headerTextRectTransform.sizeDelta = new Vector2(70, headerTextRectTransform.sizeDelta.y);

        // Shows the shop hint when tool slot 1 is not yet opened. Otherwise it shows the garage
        // hint when garage packs are available. The debug flags force one hint or the other. If
        // neither case applies, the text keeps the empty value set by DisplayPopup.
        if (!RG.data.css.openedTools[1] || isDebugForced & isShop) {
            demoEndAltText2.text = RG.Trns("popup.shop");
        } else if (RG.data.css.availableGaragePacks.Count > 0 || isDebugForced && !isShop) {
            demoEndAltText2.text = RG.Trns("popup.garage");
        }
        

        if (RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo
         || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo
         || isDebugForced)
        {
            wishlistButtonOnEnd.gameObject.SetActive(true);
            wishlistButtonOnEnd.buttonAction = () =>
            {
                // Opens the store page in the Steam overlay when Steam is initialised. Otherwise
                // it falls back to opening the store page in the system browser.
                if (SteamManager.Initialized)
                {
                    Steamworks.SteamFriends.ActivateGameOverlayToStore(new Steamworks.AppId_t(RG.expectedSteamAppId), Steamworks.EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
                }
                else
                {
                    Application.OpenURL("https://store.steampowered.com/app/YOUR_STEAM_APP_ID/Moldwasher/?utm_source=demo_build&utm_campaign=jan_demo&utm_medium=end_screen");
                }
            };
        }

        // An empty hint text makes demoEndText include the extra popup.demo2 line between the
        // first and last lines.
        demoEndText.text = demoEndAltText2.text.Length > 0
            ? RG.Trns("popup.demo1") + "\n" + RG.Trns("popup.demo3")
            : RG.Trns("popup.demo1") + "\n" + RG.Trns("popup.demo2") + "\n" + RG.Trns("popup.demo3");
    }

    /// <summary>
    /// Shows the credits text and stops the Action key from closing the popup, so the player can
    /// scroll with Update's credits handling before leaving with Back or Menu.
    /// </summary>
    public void SetCredits()
    {
		textCredits.SetActive(true);
		doNotClosePopupByAction = true;
    }
    
    /// <summary>
    /// Buttons are not deactivated here, and the next DisplayPopup resets them. The flag set on the
    /// input manager marks that a menu button was used in this frame.
    /// </summary>
    private void ClosePopup()
    {
        statRewardPanel.SetActive(false);
        RG.input.isMenuButtonClickedThisFrame = true;
		contentToDisplay.SetActive(false);
		GameManager.isPopupOpened = false;
        RG.sound.PlaySound(SoundTypes.SoundType.Click4, 1f);
    }
}
