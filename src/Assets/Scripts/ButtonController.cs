/*
 * Drives a menu button each frame: selection by cursor hover or gamepad, scale and colour
 * feedback, click handling and an optional horizontal slider. Update decides selection from the
 * cursor position read from RG.gm.cursorController, fires buttonAction on the Action button, and
 * in slider mode moves the background sprite as a knob and reports a 0 to 1 value through
 * sliderAction. Per-frame flags such as isMouseUpdated and ignoreIsSliderPressedThisFrame are set
 * during Update and cleared in LateUpdate. Localized text comes from UpdateTextByKey, and the font
 * material refresh is postponed to the next Update through doUpdateFontMaterialFixOnUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour
{
    /// <summary>
    /// ToggleOn and ToggleOff share the values of On and Off, and the int value indexes
    /// settingStateSprites, so that list needs entries for indexes 0 to 2.
    /// </summary>
    public enum ButtonSettingState {None, On, Off, ToggleOn = On, ToggleOff = Off}

    #region Params
    
    //External
    public Color mainColor;
    public bool isPopupButton;
    public bool isHidden;
    public bool isBlockedByPopup;
    public bool isDeactivated;
    public string buttonKey;   
    
    //Reference to tmp
    public TextMeshProUGUI buttonMainText;
    /// <summary>
    /// buttonAction is called without a null check when the button is clicked, so it must be
    /// assigned on any button that can be selected and activated.
    /// </summary>
    public Action buttonAction, buttonLeftAction;
    public Action<bool> buttonRightAction, buttonOnSelectAction;
    public Action<float> sliderAction;
    public Action updateButtonState;
    public SpriteRenderer spriteRendeererBackground;
    public bool isClickMuted;
    public bool oneTimeMute;
    public ButtonController relatedButtonRight;
    public ButtonController relatedButtonLeft;
    public ButtonController relatedButtonUp;
    public ButtonController relatedButtonDown;

    //Internal
    [HideInInspector]public bool isMouseUpdated = false;
    public Color colorOnSelect = new Color(0.33f, 0.33f, 1, 1);

    public bool isDebugEnabled;

    private Vector3 mouseInputPosition;
    
    [HideInInspector] public float hardcodedYPosition = float.NaN;
    public float scaleMax = 1.1f;
    /// <summary>
    /// Update pins the local x to this value from one side: a hidden button is never right of it
    /// and a shown one never left of it.
    /// </summary>
    [HideInInspector] public float mainPositionX;
    [HideInInspector]public int hardcodedPreviousIndex = -1;
    [HideInInspector]public int hardcodedNextIndex = -1;
    
    [Header("Setting button Params")]
    public TextMeshProUGUI settingButtonText;
    public SpriteRenderer buttonSettingStateSr;
    public List<Sprite> settingStateSprites;
    [HideInInspector]public Vector2 mouseWorldPosition = Vector2.zero;
    public GameObject scallable;
    public SpriteRenderer slider;
    public Sprite slide;
    public float sliderValue;
    /// <summary>
    /// Starts true so the first Update applies the font material refresh.
    /// </summary>
    [HideInInspector]public bool doUpdateFontMaterialFixOnUpdate = true;

    #endregion
    #region Properties
    
    /// <summary>
    /// Slider mode is decided by whether the slider object is active in the hierarchy, which
    /// SetSlider turns on.
    /// </summary>
    private bool isSlider => slider.gameObject.activeInHierarchy;
    
    private bool _isSelected = false;
    private Sprite defaultIcon;

    public bool isSliderPressed;
    public bool ignoreIsSliderPressedThisFrame;
    [FormerlySerializedAs("debugButton")] public bool customOkButton;

    /// <summary>
    /// The setter acts only on a real change: becoming selected plays the Select sound unless
    /// oneTimeMute is set, which is used up by that one skip, and the callback runs for both
    /// selection and deselection.
    /// </summary>
    public bool isSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected != value )
            {
                _isSelected = value;
                switch (value)
                {
                    case true when oneTimeMute:
                        oneTimeMute = false;
                        break;
                    case true:
                        RG.sound.PlaySound(SoundTypes.SoundType.Select);
                        break;
                }
                
                buttonOnSelectAction?.Invoke(_isSelected);
            }
        }
    }
    #endregion
    private void Start()
    {
        mouseInputPosition = Input.mousePosition;
        LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
    }
    
    private void OnLocaleChanged(UnityEngine.Localization.Locale locale)
    {
        doUpdateFontMaterialFixOnUpdate = true;
    }
    
    /// <summary>
    /// Sets the text's shared material to the current font's own material and marks the text for a
    /// full rebuild, which keeps the material matched to the font after a text or locale change.
    /// </summary>
    private void UpdateFontMaterialFix() 
    {
        buttonMainText.fontSharedMaterial = buttonMainText.font.material;
        buttonMainText.SetAllDirty();
    }
    
    public void UpdateTextByKey(string updateKeyTo)
    {
        // The LocalizeStringEvent is added on first use, so the button text needs no setup in the
        // scene.
        var localiseStringEvent = buttonMainText.GetComponent<LocalizeStringEvent>();
        if(localiseStringEvent == null)
            localiseStringEvent = buttonMainText.gameObject.AddComponent<LocalizeStringEvent>();

        localiseStringEvent.StringReference.SetReference(LocalizeHelper.mainLocalTableName,updateKeyTo);
        // Old listeners are removed first so repeated calls do not stack several handlers writing
        // the text.
        localiseStringEvent.OnUpdateString.RemoveAllListeners();
        localiseStringEvent.OnUpdateString.AddListener(value =>
        {
            buttonMainText.text = value;
            doUpdateFontMaterialFixOnUpdate = true;
        });
        doUpdateFontMaterialFixOnUpdate = true;
        localiseStringEvent.RefreshString();
    }
    
    void Update()
    {
        if(isDebugEnabled)
            Debug.Log("start update: isHidden" + isHidden + " isDeact " + isDeactivated);

        // The refresh is done once and the flag cleared, so several requests in one frame cost a
        // single rebuild.
        if (doUpdateFontMaterialFixOnUpdate)
        {
            doUpdateFontMaterialFixOnUpdate = false;
            UpdateFontMaterialFix();
        }

        if (isSlider)
        {
            // A press starts a slider drag only on a selected button, but any Action release ends
            // it.
            if (RG.input.GetButtonDown(RgInputManager.GameButtonType.Action) && isSelected)
                isSliderPressed = true;
            if (RG.input.GetButtonUp(RgInputManager.GameButtonType.Action))
                isSliderPressed = false;
            if (ignoreIsSliderPressedThisFrame)
                isSliderPressed = false; //If we did NOT use input key on own we cannot use OnMouseUp
        }
        
        if (isHidden)
        {
            if(transform.localPosition.x > mainPositionX)
                transform.localPosition = new Vector3(mainPositionX, transform.localPosition.y,transform.localPosition.z);
        }else
        {
            if(transform.localPosition.x < mainPositionX)
                transform.localPosition = new Vector3(mainPositionX, transform.localPosition.y,transform.localPosition.z);

            if (isDeactivated)
            {
                isSelected = false;
                spriteRendeererBackground.color = Color.gray;
                buttonMainText.color = Color.gray;
            }
            else
            {
                buttonMainText.color = Color.white;
                // Cursor data is refreshed only when the mouse moved or was clicked; the position
                // comes from the cursor controller's world position, and isMouseUpdated lasts only
                // until LateUpdate clears it.
                if (Input.mousePosition != mouseInputPosition || Input.GetMouseButtonDown(0))
                {
                    //world cursor position
                    var worldCursorPosition = RG.gm.cursorController.transform.position;
                    
                    mouseInputPosition = Input.mousePosition;
                    mouseWorldPosition = new Vector2(worldCursorPosition.x, worldCursorPosition.y);
                    isMouseUpdated = true;
                }
            }
            
            if (isSelected)
            {
                // Grows toward scaleMax with y growing twice as fast, e.g. y goes 1.04, 1.08, 1.1
                // while x is still at 1.06; shrinking back to 1 runs at double these steps.
                scallable.transform.localScale = new Vector3(Mathf.Min(scaleMax, scallable.transform.localScale.x + 0.02f), Mathf.Min(scaleMax, scallable.transform.localScale.y + 0.04f), 1);
                spriteRendeererBackground.color = colorOnSelect;
            }else
            {
                scallable.transform.localScale = new Vector3(Mathf.Max(1, scallable.transform.localScale.x - 0.04f), Mathf.Max(1, scallable.transform.localScale.y - 0.08f), 1);
                if(!isDeactivated)
                    spriteRendeererBackground.color = mainColor;
            }

            //Popup look up
            if (isPopupButton && isMouseUpdated)
            {
                // Hit box is the background sprite's bounds centred on the button's world
                // position; the sprite's own size is used, so transform scale is not taken into
                // account.
                var isHovered = mouseWorldPosition.x > transform.position.x - spriteRendeererBackground.sprite.bounds.size.x / 2f
                                && mouseWorldPosition.x < transform.position.x + spriteRendeererBackground.sprite.bounds.size.x / 2f
                                && mouseWorldPosition.y > transform.position.y - spriteRendeererBackground.sprite.bounds.size.y / 2f
                                && mouseWorldPosition.y < transform.position.y + spriteRendeererBackground.sprite.bounds.size.y / 2f;

                if (isHovered)
                    isSelected = true;
                else if (!(RG.input.IsGamepadMode() && customOkButton))
                    isSelected = false;
            }

            // isMenuButtonClickedThisFrame is set before the action runs, so only the first
            // selected button to handle the press acts on it in that frame.
            if (isSelected && !isDeactivated && !GameManager.isTransactionBlock && gameObject.activeInHierarchy && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action) && !RG.input.isMenuButtonClickedThisFrame)
            {
                // Buttons that are not popup buttons ignore clicks while a popup is open.
                if ((isPopupButton || !GameManager.isPopupOpened))
                {
                    if(!isClickMuted)
                        RG.sound.PlaySound(SoundTypes.SoundType.Click);
                    RG.input.isMenuButtonClickedThisFrame = true;

                    buttonAction();
                }
            }

            // Returning here skips the hover, slider and closing debug code below while blocked,
            // deactivated, under a popup or during a transaction.
            if (isBlockedByPopup || isDeactivated || GameManager.isPopupOpened || GameManager.isTransactionBlock)
                return;

            // Slider track runs from -36 to 36 in local units, the same range UpdateSlider maps
            // to; the offset widens only the hit zone by 3 on each side.
            var maxX = 36f;
            var minX = -36f;

            var offset = 3f;

            var localWorldCursorPosition = RG.gm.cursorController.transform.position;
            //Change value by joystick
            if (isMouseUpdated || RG.input.IsGamepadMode() && RG.input.GetRightStickValue().sqrMagnitude > 0.03f)
            {
                if(isSlider) //not suitable for wide sliders
                {
                    float height = spriteRendeererBackground.sprite.bounds.size.y * 0.5f;
                    var mouseLocalPosition = transform.InverseTransformPoint(localWorldCursorPosition);
                    if (mouseLocalPosition.x > minX - offset && mouseLocalPosition.x < maxX +offset && mouseLocalPosition.y > -height && mouseLocalPosition.y < height)
                    {
                        isSelected = true;
                        if (isSliderPressed)
                        {
                            // For example a local cursor x of 18 clamps to 18 and InverseLerp(-36,
                            // 36, 18) gives a slider value of 0.75.
                            var xInScale = Mathf.Clamp(mouseLocalPosition.x, minX, maxX);
                            spriteRendeererBackground.transform.localPosition = new Vector3(xInScale, spriteRendeererBackground.transform.localPosition.y, 0);
                            
                            sliderValue = Mathf.InverseLerp(minX, maxX, spriteRendeererBackground.transform.localPosition.x);
                            sliderAction?.Invoke(sliderValue);
                        }
                    }
                    else
                        isSelected = false;
                }
                else
                    isSelected = localWorldCursorPosition.x > transform.position.x - spriteRendeererBackground.sprite.bounds.size.x / 2f
                                 && localWorldCursorPosition.x < transform.position.x + spriteRendeererBackground.sprite.bounds.size.x / 2f
                                 && localWorldCursorPosition.y > transform.position.y - spriteRendeererBackground.sprite.bounds.size.y / 2f
                                 && localWorldCursorPosition.y < transform.position.y + spriteRendeererBackground.sprite.bounds.size.y / 2f;
            }
            // Devices other than mouse and keyboard move a pressed, selected slider with the
            // horizontal axis plus the Left and Right buttons, summed and clamped to -1..1.
            if (RG.input.userInputDeviceType != RgInputManager.UserInputDeviceType.MouseAndKeyboard && isSelected && isSlider && !isDeactivated && isSliderPressed)
            {
                var value = RG.input.GetAxis(RgInputManager.AxesType.Horizontal) + (RG.input.GetButton(RgInputManager.GameButtonType.Right) ? 1 : 0) +(RG.input.GetButton(RgInputManager.GameButtonType.Left) ? -1 : 0);
                
                value = Mathf.Clamp(value, -1, 1);
                if (value != 0)
                {
                    var valueSpeed = 60f;
                    // Only the sign of the input is used, so the knob moves at a fixed 60 world
                    // units per second whatever the stick deflection; it is then clamped in local
                    // space.
                    spriteRendeererBackground.transform.position += (value > 0 ? 1 : -1) * valueSpeed * Vector3.right * Time.deltaTime;
                    
                    var xInScale = Mathf.Clamp(spriteRendeererBackground.transform.localPosition.x, minX, maxX);
                    spriteRendeererBackground.transform.localPosition = new Vector3(xInScale, spriteRendeererBackground.transform.localPosition.y, 0);
                    sliderValue = Mathf.InverseLerp(minX, maxX, spriteRendeererBackground.transform.localPosition.x);
                    sliderAction?.Invoke(sliderValue);
                }
            }
        }

        if(isDebugEnabled)
            Debug.Log("end update: isHidden" + isHidden + " isDeact " + isDeactivated);
    }

    /// <summary>
    /// Clears the per-frame flags after every Update has run, so a mouse update or ignore request
    /// affects one frame only.
    /// </summary>
    private void LateUpdate()
    {
        isMouseUpdated = false;
        if (isSliderPressed && ignoreIsSliderPressedThisFrame)
            isSliderPressed = false; //If we did use input key on own
        ignoreIsSliderPressedThisFrame = false;
    }

    public void UpdateSettingButtonValue(string value)
    {
        settingButtonText.text = value;
    }

    public void UpdateSettingButtonValue(ButtonSettingState buttonSettingState)
    {
        // Shows the state as a sprite in place of text.
        settingButtonText.text = "";
        buttonSettingStateSr.sprite = settingStateSprites[(int)buttonSettingState];
    }

    /// <summary>
    /// Each call moves the label another 6.5 world units up and switches the background to the
    /// slide sprite, which then acts as the knob.
    /// </summary>
    public void SetSlider()
    {
        buttonMainText.transform.parent.transform.position += Vector3.up * 6.5f;
        slider.gameObject.SetActive(true);
        spriteRendeererBackground.sprite = slide;
    }

    /// <summary>
    /// Places the knob from a 0 to 1 value, e.g. 0.5 gives local x 0; it does not change
    /// sliderValue or invoke sliderAction.
    /// </summary>
    public void UpdateSlider(float value)
    {
        spriteRendeererBackground.transform.localPosition = new Vector3(Mathf.Lerp(-36, 36, value), spriteRendeererBackground.transform.localPosition.y, 0);
    }
}
