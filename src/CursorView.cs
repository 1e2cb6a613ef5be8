/*
 * Chooses how the cursor looks: a default, point or take sprite, or only a separate aim object
 * that follows GameManager.aimPosition, with the sprite hidden by setting its color to clear.
 * Scene, level status, room status, menu and selected-item events pick the look, and Update
 * re-shows a hidden sprite when the mouse is in use or the gamepad right stick moves.
 * isCursorDisplayedWhileRightStick records right-stick use outside live level play and keeps the
 * sprite visible in gamepad level play until a direction button or the left stick is used.
 */
using System;
using UnityEngine;

public class CursorView : MonoBehaviour
{
    public SpriteRenderer cursorSpriteRenderer;
    public GameObject cursorAimGo;
    public Sprite defaultSprite;
    public Sprite pointSprite;
    public Sprite takeSprite;
    [SerializeField] private bool isCursorDisplayedWhileRightStick;

    private void Start()
    {
        this.cursorAimGo.SetActive(false);
        this.cursorSpriteRenderer.color = Color.white;
        RG.gm.onSceneUpdateAction +=
            new Action<GameManager.GameScene>(this.OnSceneUpdateAction);
        RG.gm.levelManager.onLevelStatusChange
            += new System.Action<LevelStatusType>(this.OnLevelStatusChangeHandler);
        RG.gm.levelManager.onOpenLevelMenu += new System.Action(this.OnOpenMenu);
        RG.gm.homeRoomManager.onOpenHomeMenu += new System.Action(this.OnOpenMenu);
        RG.gm.homeRoomManager.onRoomStatusChange
            += new System.Action<RoomStatusType, RoomStatusType>(
                this.OnRoomStatusChangeHandler);
        RG.gm.homeRoomManager.onChangeSelectedItem
            += new System.Action<ItemToClean>(this.OnRoomChangeSelectedItem);
    }

    private void Update()
    {
        if (this.cursorAimGo.activeSelf)
            this.cursorAimGo.transform.position = GameManager.aimPosition;
        // During the tool wheel the stick flag and the re-show logic are skipped entirely.
        if (RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene
             && RG.gm.levelManager.currentLevelStatusType == LevelStatusType.ToolWheel)
            return;
        bool isPlayingLevel = RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene
             && !RG.gm.levelManager.isMenuOpened;
        // 0.23 on the squared length is a stick tilt of about 0.48.
        if ((double) RG.input.GetRightStickValue().sqrMagnitude > 0.230000004172325
             && !isPlayingLevel)
            this.isCursorDisplayedWhileRightStick = true;
        if (this.isCursorDisplayedWhileRightStick
             && (RG.input.GetButtonDown(RgInputManager.GameButtonType.Left, false)
                  || RG.input.GetButtonDown(RgInputManager.GameButtonType.Right, false)
                  || RG.input.GetButtonDown(RgInputManager.GameButtonType.Down, false)
                  || RG.input.GetButtonDown(RgInputManager.GameButtonType.Up, false)
                  || (double) RG.input.GetLeftStickValue().sqrMagnitude
                     > 0.230000004172325))
            this.isCursorDisplayedWhileRightStick = false;
        // A hidden sprite with no active aim comes back at once in mouse mode, but in gamepad mode
        // only when the right stick passes the same tilt.
        if (this.cursorSpriteRenderer.color == Color.clear
             && !this.cursorAimGo.activeInHierarchy)
        {
            if (RG.input.IsGamepadMode())
            {
                if ((double) RG.input.GetRightStickValue().sqrMagnitude
                     <= 0.230000004172325)
                    return;
                this.SetDefaultSprite();
            }
            else
                this.SetDefaultSprite();
        }
        else if (this.cursorSpriteRenderer.color == Color.clear
             && this.cursorAimGo.activeInHierarchy
             && RG.gm.currentGameScene == GameManager.GameScene.LevelGameplayScene
             && RG.gm.levelManager.isMenuOpened && this.isCursorDisplayedWhileRightStick)
            this.SetDefaultSprite();
    }

    /// <summary>
    /// Any other level status leaves the look unchanged; the level hover states pass true so the
    /// aim object stays on.
    /// </summary>
    private void OnLevelStatusChangeHandler(LevelStatusType levelStatusType)
    {
        if (levelStatusType == LevelStatusType.HoverBonusMini)
            this.SetTakeSprite(true);
        else if (levelStatusType == LevelStatusType.Gameplay
             || levelStatusType == LevelStatusType.RoomWashing)
            this.SetDefaultSprite();
        else if (levelStatusType == LevelStatusType.HoverPicker)
            this.SetTakeSprite(true);
        else if (levelStatusType == LevelStatusType.BonusMode)
            this.SetAimOnlyCursor();
        else
        {
            if (levelStatusType != LevelStatusType.ToolWheel)
                return;
            this.SetDefaultSprite();
        }
    }

    private void OnRoomStatusChangeHandler(
        RoomStatusType roomStatusType,
        RoomStatusType previousRoomStatusType)
    {
        switch (roomStatusType)
        {
            case RoomStatusType.None:
                // Returning to None from Gameplay or RoomWashing keeps the current look; from
                // other statuses the look is rebuilt from the selected item.
                if (previousRoomStatusType == RoomStatusType.Gameplay
                     || previousRoomStatusType == RoomStatusType.RoomWashing)
                    break;
                this.OnRoomChangeSelectedItem(RG.gm.homeRoomManager.selectedItemToClean);
                break;
            case RoomStatusType.HoverButton:
                this.SetPointSprite();
                // Grey marks a hovered new-room button that is neither opened nor available.
                this.cursorSpriteRenderer.color = RG.gm.homeRoomManager.IsHoveredNewRoomButton()
                    && !RG.data.css.isNewRoomOpened && !RG.gm.homeRoomManager.isNewRoomAvailable
                    ? Color.gray
                    : Color.white;
                break;
            case RoomStatusType.BonusMode:
                this.SetAimOnlyCursor();
                break;
            case RoomStatusType.HoverBonusMini:
            case RoomStatusType.HoverPicker:
            case RoomStatusType.StickerToWall:
                // Room hover states switch the aim object off, unlike the level hover states.
                this.SetTakeSprite();
                break;
        }
    }

    /// <summary>
    /// Shows the default sprite and turns the aim object on only in level play outside the tool
    /// wheel. With a gamepad in level play, unless the right stick flag is set, it then hides the
    /// sprite so only the aim shows.
    /// </summary>
    public void SetDefaultSprite()
    {
        this.cursorSpriteRenderer.color = Color.white;
        this.cursorSpriteRenderer.sprite = this.defaultSprite;
        this.cursorAimGo.SetActive(RG.gm.currentGameScene
             == GameManager.GameScene.LevelGameplayScene
             && RG.gm.levelManager.currentLevelStatusType != LevelStatusType.ToolWheel);
        if (RG.gm.currentGameScene != GameManager.GameScene.LevelGameplayScene
             || !RG.input.IsGamepadMode() || this.isCursorDisplayedWhileRightStick
             || RG.gm.levelManager.currentLevelStatusType
             == LevelStatusType.ToolWheel)
            return;
        this.SetAimOnlyCursor();
    }

    public void SetPointSprite()
    {
        // Returns early when the point sprite is already set, so color and aim are untouched then;
        // the hover-button case sets the color afterwards.
        if (!(this.cursorSpriteRenderer.sprite != this.pointSprite))
            return;
        this.cursorSpriteRenderer.color = Color.white;
        this.cursorSpriteRenderer.sprite = this.pointSprite;
        this.cursorAimGo.SetActive(false);
    }

    public bool IsTakeSprite() =>
        this.cursorSpriteRenderer.sprite
        == this.takeSprite;

    /// <summary>
    /// Hides the sprite through its color rather than disabling the renderer, which is what the
    /// clear-color checks in Update test.
    /// </summary>
    private void SetAimOnlyCursor()
    {
        this.cursorSpriteRenderer.color = Color.clear;
        this.cursorAimGo.SetActive(true);
        this.cursorAimGo.transform.position = GameManager.aimPosition;
    }

    private void SetTakeSprite(bool doNotDisableAim = false)
    {
        this.cursorSpriteRenderer.color = Color.white;
        this.cursorSpriteRenderer.sprite = this.takeSprite;
        if (!this.cursorAimGo.activeSelf || doNotDisableAim)
            return;
        this.cursorAimGo.SetActive(false);
    }

    private void OnRoomChangeSelectedItem(ItemToClean itemToClean)
    {
        // The Unity bool conversion is false for a null or destroyed object, which falls to the
        // default sprite. A cleaned item gives the point sprite when selectable, an uncleaned one
        // gives aim only.
        if ((bool) itemToClean)
        {
            if (itemToClean.isCleaned)
            {
                if (itemToClean.isSelectable)
                    this.SetPointSprite();
                else
                    this.SetDefaultSprite();
            }
            else
                this.SetAimOnlyCursor();
        }
        else
            this.SetDefaultSprite();
    }

    private void OnSceneUpdateAction(GameManager.GameScene previousGameScene)
    {
        this.SetDefaultSprite();
        // After the default look is set, the sprite is hidden on the main menu in gamepad mode.
        if (RG.gm.currentGameScene != GameManager.GameScene.MainMenu
             || !RG.input.IsGamepadMode())
            return;
        this.cursorSpriteRenderer.color = Color.clear;
    }

    private void OnOpenMenu()
    {
        this.SetDefaultSprite();
        // In gamepad mode the sprite is hidden after a menu opens; Update shows it again when the
        // right stick moves.
        if (!RG.input.IsGamepadMode())
            return;
        this.cursorSpriteRenderer.color = Color.clear;
    }
}
