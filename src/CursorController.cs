/*
 * Moves the cursor object every frame and publishes its position in the static cursorPositionTbd.
 * With mouse and keyboard it follows the mouse in world space. With a gamepad it picks a mode from
 * the scene and the level or room status: an offset from the gun capped at the line length, an
 * offset from the camera capped at a radius, snapping to a picker item with stepped sideways
 * moves, or free movement boxed around the camera. The picker hover events hooked in Start feed
 * the stick-repeat state used when snapping.
 */
using System;
using UnityEngine;

public class CursorController : MonoBehaviour
{
    /// <summary>
    /// Written at the end of Update, and in the gun-offset branch before its early return, so
    /// readers always see this frame's position.
    /// </summary>
    public static Vector3 cursorPositionTbd;
    public CursorView cursorView;
    public Vector3 rightStickSavedValue;
    public float gamepadCursorSpeed = 5f;
    public float rightStickThreshold = 0.1f;
    /// <summary>
    /// stickWasPressed, the two timers and stickIgnore together form the hold-to-repeat state for
    /// stepping across picker items.
    /// </summary>
    private bool stickWasPressed;
    private float stickIsPressedTimer;
    private bool stickIgnore;
    private float stickIgnoreTimer;
    /// <summary>
    /// Shared by the gun-relative and camera-relative modes, so an offset built in one carries over
    /// when the mode changes.
    /// </summary>
    private Vector3 cursorOffset;

    private void Start()
    {
        CursorController.cursorPositionTbd = Vector3.zero;
        RG.gm.homeRoomManager.dirtyBonusesPicker.onCursorHoverItemPicker
            += new System.Action<bool>(this.OnCursorHoverItemPickerHandler);
        RG.gm.homeRoomManager.cleanBonusesPicker.onCursorHoverItemPicker
            += new System.Action<bool>(this.OnCursorHoverItemPickerHandler);
        this.rightStickSavedValue = Vector3.zero;
    }

    private void Update()
    {
        if (RG.input.userInputDeviceType == RgInputManager.UserInputDeviceType.MouseAndKeyboard)
        {
            Vector3 mouseWorldPosition = GameManager.instance.mainSfCamera.ScreenToWorldPoint(Input.mousePosition);
            this.transform.position = new Vector3(mouseWorldPosition.x, mouseWorldPosition.y, 0.0f);
        }
        else
        {
            bool isMenuOpened = RG.gm.levelManager.isMenuOpened;
            Vector3 gunPosition = (Vector3) RG.gm.levelManager.characterController.gunPosition;
            float cursorSpeed = this.gamepadCursorSpeed * RG.data.settingsGamepadSpeed;
            Vector3 position = RG.gm.cameraController.transform.position;
            // Gun-relative aiming applies only in level gameplay with no menu open and outside the
            // bonus, picker and tool-wheel states.
            if (!isMenuOpened
                 && GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene)
            {
                LevelStatusType currentLevelStatusType = RG.gm.levelManager.currentLevelStatusType;
                if (currentLevelStatusType != LevelStatusType.BonusMode
                     && currentLevelStatusType != LevelStatusType.HoverPicker
                     && currentLevelStatusType != LevelStatusType.ToolWheel)
                {
                    float lineLengthMax = RG.gm.levelManager.GetLineLengthMax();
                    Vector2 rightStickValue = RG.input.GetRightStickValue();
                    // Squared lengths are compared so no root is taken; the default threshold 0.1
                    // means sqrMagnitude above 0.01. At full tilt with speed 5, setting 1 and a
                    // 0.016 s frame, the offset grows by 0.04 units.
                    if ((double) rightStickValue.sqrMagnitude
                         > (double) this.rightStickThreshold * (double) this.rightStickThreshold)
                        this.cursorOffset += (Vector3) rightStickValue * cursorSpeed * Time.deltaTime
                            * 0.5f;
                    // Caps the length but keeps the direction: an offset of length 150 with a
                    // maximum of 100 is scaled down to 100.
                    if ((double) this.cursorOffset.magnitude > (double) lineLengthMax)
                        this.cursorOffset = this.cursorOffset.normalized * lineLengthMax;
                    this.transform.position = gunPosition + this.cursorOffset;
                    CursorController.cursorPositionTbd = this.transform.position;
                    return;
                }
            }
            if ((RG.gm.currentGameScene == GameManager.GameScene.TheHomeRoomScene
                  && RG.gm.homeRoomManager.currentRoomStatusType == RoomStatusType.BonusMode
                  || RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene
                  && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.BonusMode
                  || RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene
                  && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.ToolWheel))
            {
                // The radius is 56 when the level status is ToolWheel, otherwise
                // BonusManager.bonusRadius.
                float maxOffset = RG.gm.levelManager.currentLevelStatusType ==
                             LevelStatusType.ToolWheel
                    ? 56f
                    : BonusManager.bonusRadius;
                Vector2 stickValue = RG.input.GetRightStickValue() + RG.input.GetLeftStickValue();
                if ((double) stickValue.sqrMagnitude
                     > (double) this.rightStickThreshold * (double) this.rightStickThreshold)
                    this.cursorOffset += (Vector3) stickValue * cursorSpeed * Time.deltaTime * 0.5f;
                if ((double) this.cursorOffset.magnitude > (double) maxOffset)
                    this.cursorOffset = this.cursorOffset.normalized * maxOffset;
                this.transform.position = this.cursorOffset
                     + new Vector3(position.x, position.y, 0.0f);
            }
            else if ((RG.gm.currentGameScene == GameManager.GameScene.TheHomeRoomScene
                       && RG.gm.homeRoomManager.currentRoomStatusType == RoomStatusType.HoverPicker)
                     || (RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene
                          && RG.gm.levelManager.currentLevelStatusType
                              == LevelStatusType.HoverPicker))
            {
                // The dirty picker is used when the cursor is on its panel; otherwise the clean
                // picker is used.
                ItemPicker itemPicker =
                    !RG.gm.homeRoomManager.dirtyBonusesPicker.isCursorOnPanel
                        ? RG.gm.homeRoomManager.cleanBonusesPicker
                        : RG.gm.homeRoomManager.dirtyBonusesPicker;
                if (itemPicker.selectedSector > -1)
                {
                    // Each frame restarts from the selected item's position, so the offsets below
                    // are not accumulated across frames.
                    this.transform.position =
                        (Vector3) itemPicker.GetSelectedItemPosition();
                    Vector3 navigationInput = (Vector3)
                        (RG.input.GetRightStickValue()
                         + new Vector2(
                             (float) RG.input.GetHorizontalInputForButtons(),
                             -RG.input.GetVerticalInputForButtons()));
                    // Holding up past 0.8 raises the cursor 20 units above the selected item for
                    // as long as it is held.
                    if ((double) navigationInput.y > 0.800000011920929)
                        this.transform.position += Vector3.up * 20f;
                    else if ((double) Mathf.Abs(navigationInput.x) > 0.800000011920929)
                    {
                        // A sideways step happens on a fresh press, or during a hold once the
                        // repeat delay has set stickIgnore.
                        if (!this.stickWasPressed || this.stickIgnore)
                        {
                            if (!this.stickWasPressed)
                                this.stickIsPressedTimer = 0.0f;
                            this.stickIgnore = false;
                            this.stickIgnoreTimer = 0.0f;
                            // A repeat step is not taken past either end (left at sector 0, right
                            // at the last sector), but a fresh press still steps. One step is one
                            // item width: a 300-wide panel with 5 items gives 60 units.
                            if ((itemPicker.selectedSector != 0 || (double) navigationInput.x >= 0.0
                                                                || !this.stickWasPressed)
                                && (itemPicker.selectedSector != itemPicker.items.Count - 1
                                     || (double) navigationInput.x <= 0.0 || !this.stickWasPressed))
                                this.transform.position +=
                                    ((double) navigationInput.x > 0.0
                                        ? Vector3.right
                                        : Vector3.left) * itemPicker.itemPickerPanelWidth
                                    / (float) itemPicker.items.Count;
                            this.stickWasPressed = true;
                        }
                    }
                    else if ((double) navigationInput.sqrMagnitude < 0.64000005722045904)
                        this.stickWasPressed = false;
                    // Auto-repeat: after 0.8 s of holding, stickIgnore is set once more than 0.08
                    // s has gathered, and each step resets that timer, giving a step about every
                    // 0.08 s.
                    if (this.stickWasPressed)
                    {
                        this.stickIsPressedTimer += Time.deltaTime;
                        if ((double) this.stickIsPressedTimer > 0.8)
                        {
                            this.stickIgnoreTimer += Time.deltaTime;
                            if ((double) this.stickIgnoreTimer > 0.0800000019073486)
                                this.stickIgnore = true;
                        }
                    }
                }
            }
            else
            {
                // The left stick also moves the cursor only in the home room with no menu open, on
                // the mission map or in the shop.
                bool isNoMenusActive = ((RG.gm.currentGameScene == GameManager.GameScene.TheHomeRoomScene
                     && !RG.gm.homeRoomManager.isHomeRoomMenuOpened
                     || RG.gm.currentGameScene == GameManager.GameScene.MissionMap)
                     || RG.gm.currentGameScene == GameManager.GameScene.Shop);
                Vector3 moveInput = (Vector3) RG.input.GetRightStickValue()
                     + (isNoMenusActive
                        ? (Vector3) RG.input.GetLeftStickValue()
                        : Vector3.zero);
                this.transform.position += moveInput * (this.gamepadCursorSpeed * RG.data.settingsGamepadSpeed * Time.deltaTime);
                // Keeps the cursor in a box around the camera: x from camera x - 192 to + 185, y
                // from camera y - 99 to + 108; z becomes 0.
                this.transform.position = new Vector3(
                    Mathf.Min(185.0f + position.x,
                        Mathf.Max(-192.0f + position.x, this.transform.position.x)),
                    Mathf.Min(108f + position.y,
                        Mathf.Max(-99f + position.y, this.transform.position.y)));
            }
        }
        CursorController.cursorPositionTbd = this.transform.position;
    }

    /// <summary>
    /// The next Update replaces this position in mouse mode, in the offset modes and when snapping
    /// to a selected picker item.
    /// </summary>
    public void ForceCursorMoving(Vector3 position)
    {
        this.transform.position = position;
    }

    /// <summary>
    /// On hover, marks the stick as already pressed with a fresh hold timer, so a stick still held
    /// while entering does not step at once and steps only after the hold delay.
    /// </summary>
    private void OnCursorHoverItemPickerHandler(bool value)
    {
        if (!value)
            return;
        this.stickWasPressed = true;
        this.stickIsPressedTimer = 0.0f;
    }
}
