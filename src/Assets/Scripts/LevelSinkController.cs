/*
 * Runs the sink level as a state machine advanced in Update. After a 1.01 s delay, cleaning the
 * stick swaps it for an animated stick. The player then clicks it from close by, is steered to a
 * fixed point, plays a mix animation, and the water drains through shader parameters on
 * waterMaterial. Mouse-zone callbacks track whether the cursor is over the stick and lock spraying
 * meanwhile. The level-start handler resets the material, timers, objects and walls and restarts
 * the delay coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSinkController : MonoBehaviour
{
    /// <summary>
    /// Update advances the states in declaration order. InitBefore only waits for the afterWhile
    /// coroutine, and WaterOutAnimation keeps running every frame once reached.
    /// </summary>
    public enum SinkLevelState
    {
        InitBefore,
        Init,
        AnimationToWater,
        InWater,
        PlayerGoesToPoint,
        PlayerMix,
        WaterOutAnimation,
        End
    }

    public SinkLevelState sinkLevelState;

    /// <summary>
    /// The stick counts as cleaned once stickShaderBuffer.GetFullAlpha() drops below this value.
    /// </summary>
    public float stickFullAlphaThreshold = 5f;
    public ItemToClean stickItemToClean;
    public ShaderBuffer stickShaderBuffer;
    public Material waterMaterial;
    public Animator stickAnimator;
    public Vector2 pointNearStick = new Vector2(57f, 12f);
    public MouseZoneColliderController stickMouseZoneColliderController;

    public GameObject walls;

    public GameObject bonusToEnable;

    /// <summary>
    /// Seconds spent in AnimationToWater before InWater; restored to 0.5 at level start.
    /// </summary>
    float animationToWaterTimer = 0.5f;
    /// <summary>
    /// Drain progress from 0 to 1, advanced at 0.33 per second, so the drain takes about 3 seconds.
    /// </summary>
    float waterOutTimer;

    bool isCursorOnStick;

    /// <summary>
    /// Countdown shared by PlayerGoesToPoint (3 s timeout) and PlayerMix (1.5 s).
    /// </summary>
    float stateTimer;

    [SerializeField]
    float stickFullAlpha;

    void Start()
    {
        stickMouseZoneColliderController.onMouseEnterZone += OnStickMouseEnterZone;
        stickMouseZoneColliderController.onMouseExitZone += OnStickMouseExitZone;

        RG.gm.levelManager.onLevelStartAction += OnLevelSinkStart;
        OnLevelSinkStart();
    }

    private void OnLevelSinkStart()
    {
        if (gameObject.activeInHierarchy)
        {
            sinkLevelState = SinkLevelState.InitBefore;
            Debug.Log($"sink state changed to {sinkLevelState}");

            // Starting water shader values. WaterOutAnimation lerps from these same numbers, so
            // changes here must be mirrored there.
            waterMaterial.SetVector("_CutOff", new Vector4(1f, 1f, -1f, 2f));
            waterMaterial.SetVector("_Spiral", new Vector4(0.395f, 1.085f, 1.5f, 0f));
            waterMaterial.SetFloat("_Alpha", 1f);
            waterMaterial.SetFloat("_Opacity", 0.31f);

            animationToWaterTimer = 0.5f;
            waterOutTimer = 0f;

            isCursorOnStick = false;

            stickItemToClean.gameObject.SetActive(true);
            stickItemToClean.Fill();
            stickAnimator.gameObject.SetActive(false);

            walls.SetActive(true);

            StartCoroutine(afterWhile());

            stateTimer = 0f;
        }
    }

    private void OnDestroy()
    {
        stickMouseZoneColliderController.onMouseEnterZone -= OnStickMouseEnterZone;
        stickMouseZoneColliderController.onMouseExitZone -= OnStickMouseExitZone;
        RG.gm.levelManager.onLevelStartAction -= OnLevelSinkStart;
    }

    /// <summary>
    /// Until this finishes, Update does nothing. It then hides item 1 and enters Init.
    /// </summary>
    IEnumerator afterWhile()
    {
        yield return new WaitForSeconds(1.01f);

        // Item 1 stays hidden until PlayerMix ends and re-enables it.
        GameManager.instance.levelManager.itemsToClean[1].gameObject.SetActive(false);
        sinkLevelState = SinkLevelState.Init;
        Debug.Log($"sink state changed to {sinkLevelState}");
    }

    void Update()
    {
        switch (sinkLevelState)
        {
            default:
                break;
            case SinkLevelState.Init:
                stickFullAlpha = stickShaderBuffer.GetFullAlpha();
                if (stickFullAlpha < stickFullAlphaThreshold)
                {
                    sinkLevelState = SinkLevelState.AnimationToWater;
                    Debug.Log($"sink state changed to {sinkLevelState}");

                    stickItemToClean.gameObject.SetActive(false);
                    stickAnimator.gameObject.SetActive(true);
                }
                break;
            case SinkLevelState.AnimationToWater:
                animationToWaterTimer -= Time.deltaTime;
                if (animationToWaterTimer < 0f)
                {
                    sinkLevelState = SinkLevelState.InWater;
                    Debug.Log($"sink state changed to {sinkLevelState}");
                }
                break;
            case SinkLevelState.InWater:
                // Squared distance: 2500 means the player is within 50 units of pointNearStick.
                bool isCloseToPlayer = (GameManager.lm.characterController.transform.position - (Vector3)pointNearStick).sqrMagnitude < 2500f;

                // A cleared cursor is left hidden. Otherwise the cursor turns gray when it is over
                // the stick but the player is too far away to use it.
                if (GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color != Color.clear)
                {
                    GameManager.lm.cursorController.cursorView.cursorSpriteRenderer.color = isCloseToPlayer || !isCursorOnStick ? Color.white : Color.gray;
                }

                // Needs the cursor on the stick, Action pressed this frame, and the player within
                // the 50-unit range.
                if (isCursorOnStick && RG.input.GetButtonDown(RgInputManager.GameButtonType.Action) && isCloseToPlayer)
                {
                    sinkLevelState = SinkLevelState.PlayerGoesToPoint;
                    Debug.Log($"sink state changed to {sinkLevelState}");

                    isCursorOnStick = false;
                    GameManager.lm.cursorController.cursorView.SetDefaultSprite();

                    // Hands pointNearStick to the character controller as its movement target. The
                    // walls are turned off until the next state turns them back on.
                    GameManager.lm.characterController.isMovementsOverriddenTo = pointNearStick;

                    walls.SetActive(false);

                    // The timeout lets the sequence continue even if the point is never reached.
                    stateTimer = 3f;
                }
                break;
            case SinkLevelState.PlayerGoesToPoint:
                stateTimer -= Time.deltaTime;
                // A squared distance below 8 means within about 2.83 units.
                if ((GameManager.lm.characterController.transform.position - (Vector3)pointNearStick).sqrMagnitude < 8f || stateTimer < 0f)
                {
                    // Replaces the target with (-1, -1) and blocks movement while the mix
                    // animation plays.
                    GameManager.lm.characterController.isMovementsOverriddenTo = new Vector2(-1f, -1f);
                    GameManager.lm.characterController.isMovementBlocked = true;

                    sinkLevelState = SinkLevelState.PlayerMix;
                    Debug.Log($"sink state changed to {sinkLevelState}");

                    stickAnimator.SetTrigger("mix");

                    walls.SetActive(true);

                    stateTimer = 1.5f;
                }
                break;
            case SinkLevelState.PlayerMix:
                stateTimer -= Time.deltaTime;
                if (stateTimer < 0f)
                {
                    stickAnimator.SetTrigger("out");

                    GameManager.lm.characterController.isMovementBlocked = false;

                    // Releases the spray lock set by OnStickMouseEnterZone, because the exit
                    // callback no longer acts outside InWater.
                    GameManager.lm.isSprayLocked = false;

                    sinkLevelState = SinkLevelState.WaterOutAnimation;
                    Debug.Log($"sink state changed to {sinkLevelState}");
                    GameManager.instance.levelManager.itemsToClean[1].gameObject.SetActive(true);

                    var bonuses = RG.gm.levelManager.GetLevelMiniBonuses();
                    // The first mini bonus is shown only when the saved bonus list has no
                    // StickerVekselFish1 entry.
                    if (bonuses.Count > 0 && !RG.data.css.bonusSaves.Exists((bs) => { return bs.bonusType == BonusType.StickerVekselFish1; }))
                    {
                        bonuses[0].gameObject.SetActive(true);
                    }
                }
                break;
            case SinkLevelState.WaterOutAnimation:
                // Clamp01 holds progress at 1, where alpha and opacity reach 0. The state never
                // leaves here until the next level start.
                waterOutTimer += Time.deltaTime * 0.33f;
                waterOutTimer = Mathf.Clamp01(waterOutTimer);

                waterMaterial.SetVector("_CutOff", new Vector4(1f, Mathf.Lerp(1f, 0.9f, waterOutTimer), -1f, Mathf.Lerp(2f, 1.825f, waterOutTimer)));
                // Squared and fifth-power curves keep early changes small and the end steep. At t
                // = 0.5, spiral z is 1.5 + 0.25 * 13.5 = 4.875 and alpha is 1 - 0.03125 ≈ 0.969.
                waterMaterial.SetVector("_Spiral", new Vector4(0.395f, 1.085f, 1.5f + (waterOutTimer * waterOutTimer) * 13.5f, 0f));
                waterMaterial.SetFloat("_Alpha", 1f - (waterOutTimer * waterOutTimer * waterOutTimer * waterOutTimer * waterOutTimer));
                waterMaterial.SetFloat("_Opacity", 0.31f - 0.31f * waterOutTimer);
                break;
        }
    }

    private void OnStickMouseEnterZone()
    {
        // Both mouse callbacks act only in InWater, so the cursor sprite and spray lock change
        // only while the stick can be clicked.
        if (sinkLevelState == SinkLevelState.InWater)
        {
            GameManager.lm.cursorController.cursorView.SetPointSprite();
            isCursorOnStick = true;
            GameManager.lm.isSprayLocked = true;
        }
    }

    private void OnStickMouseExitZone()
    {
        if (sinkLevelState == SinkLevelState.InWater)
        {
            GameManager.lm.cursorController.cursorView.SetDefaultSprite();
            isCursorOnStick = false;
            GameManager.lm.isSprayLocked = false;
        }
    }
        
}
