/*
 * Drives the player character each frame. Stick, buttons or a forced target point become a
 * smoothed velocity, which FixedUpdate applies through the Rigidbody2D together with position
 * deltas that moving platforms collect in updateOfPositionFromMovingPlatforms. Update also
 * animates run and idle, snaps the body sprite to whole units, aims the held tool sprite at
 * GameManager.aimPosition and picks its frame by angle. It also flies a thrown copy of the tool
 * when the level manager raises its axe events. Start subscribes to RG.gm.levelManager events, so
 * that manager must exist first, and Awake fills allGunSprites before any sprite lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class CharacterController : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float acceleration = 10f;

    public Animator animator;
    public SpriteRenderer sr;
    public SpriteRenderer srGun;
    public List<Sprite> gunSprites;
    public List<Sprite> bigGunSprites;
    [FormerlySerializedAs("axeGunSprites")] public List<Sprite> pickaxeGunSprites;
    public List<Sprite> trueAxeGunSprites;
    public Vector2 gunDirection;
    public Vector2 gunDirectionShrinked;
    public Vector2 gunPosition;
    /// <summary>
    /// Descending angle thresholds in degrees; Update compares testAngle against the first five to
    /// choose one of six frames, so each sprite list needs at least six entries.
    /// </summary>
    public List<float> angleGunValues;

    public Vector3 playerCenterOffset;
    public float testAngle;

    public float timerStepStepMax = 0.3f;
    public float gunDistance = 10f;
    /// <summary>
    /// Vertical squash of the aim offset. With 0.5, aiming straight up puts the gun gunDistance*0.5
    /// above the center, while aiming sideways puts it the full gunDistance out, so the gun moves
    /// on an ellipse.
    /// </summary>
    public float gunYShrimp = 0.5f;
    public float gunFlipOffset = 2f;

    public float angleToBack = 18;

    public float sprayRadius = 0.5f;

    public bool isBack;
    Vector2 currentVelocity;
    /// <summary>
    /// Added to by moving platforms between physics steps and consumed once by FixedUpdate, which
    /// then zeroes it.
    /// </summary>
    public Vector2 updateOfPositionFromMovingPlatforms;

    public ParticleSystemRenderer startSplashesRenderer;
    public bool isMovementBlocked;

    /// <summary>
    /// (-1, -1) means no override; any other value makes Update walk the character toward that
    /// point at full power, ignoring input and run mode.
    /// </summary>
    public Vector2 isMovementsOverriddenTo = new Vector2(-1, -1);

    public SpriteRenderer garbageBugSr;

    public bool testHaveGarbage;

    public bool hasGarbage;

    public bool isRunModeEnabled;

    public SpriteRenderer axePowerScale;
    public float axePowerIncSpeed = 0.5f;

    public float axePowerRadiusAdd = 2.5f;

    public float throwToolTimer;
    public Vector2 throwToolEndPoint;
    public SpriteRenderer throwToolSpriteRenderer;
    public float throwToolSpeed;

    Rigidbody2D rb;
    bool isRunning;
    float timerStep;

    List<List<Sprite>> allGunSprites;

    bool tempHalloween;
    private void Awake()
    {
        // This order fixes the index used everywhere: 0 default, 1 big, 2 pickaxe, 3 true axe; the
        // tool switch in Update and the throw code rely on it.
        allGunSprites = new List<List<Sprite>>();
        allGunSprites.Add(gunSprites);
        allGunSprites.Add(bigGunSprites);
        allGunSprites.Add(pickaxeGunSprites);
        allGunSprites.Add(trueAxeGunSprites);
    }
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        GameManager.character = this;

        RG.gm.levelManager.sprayOnStart += OnSprayStartHandler;
        RG.gm.levelManager.onAxeStart += OnToolThrow;
        RG.gm.levelManager.onAxeEnd += OnToolThrow;
        RG.gm.levelManager.onLevelStartAction += OnLevelStart;
    }

    private void OnLevelStart()
    {
        srGun.gameObject.SetActive(true);
    }

    void OnToolThrow()
    {
        // The timer runs from 1 down to 0 in Update; at 1 the thrown sprite sits on
        // throwToolEndPoint.
        throwToolTimer = 1;
        // flipX is set when the aim is right of the gun, which also places the end point 5 left of
        // the aim instead of 7 right; it is always 5 below.
        throwToolSpriteRenderer.flipX = gunPosition.x < GameManager.aimPosition.x;
        throwToolEndPoint = (Vector2)GameManager.aimPosition + new Vector2(throwToolSpriteRenderer.flipX ? -5 : 7, -5);
        // Frame 5 of the axe list for the axe, otherwise of the pickaxe list; Update swaps to
        // frame 4 halfway through the flight.
        throwToolSpriteRenderer.sprite = allGunSprites[ToolTypes.tool == ToolTypes.ToolType.Axe ? 3 : 2][5];
        // Drawn above the character when the gun is higher than the end point, below it otherwise.
        throwToolSpriteRenderer.sortingOrder = gunPosition.y > throwToolEndPoint.y ? (sr.sortingOrder + 3) : (sr.sortingOrder - 3);
        throwToolSpriteRenderer.gameObject.SetActive(true);
        srGun.enabled = false;
    }

    public void ResetCharacter()
    {
        RemoveGarbageBag();
    }

    public void ReturnFromMenu()
    {
    }

    public void OnToolUpdate()
    {
        // Axe, leaf blowing tool and pickaxe get a rounder aim ellipse; call this whenever the
        // tool changes, because Update only reads gunYShrimp.
        gunYShrimp = ToolTypes.tool == ToolTypes.ToolType.Axe || ToolTypes.tool == ToolTypes.ToolType.LeafBlowingTool || ToolTypes.tool == ToolTypes.ToolType.Pickaxe ? 0.75f : 0.5f;
    }

    public void GetGarbageBag()
    {
        hasGarbage = true;
        garbageBugSr.gameObject.SetActive(true);
    }

    public void RemoveGarbageBag()
    {
        hasGarbage = false;
        garbageBugSr.gameObject.SetActive(false);
    }

    void Update()
    {
        if (testHaveGarbage)
        {
            testHaveGarbage = false;
            GetGarbageBag();
        }

        if(throwToolTimer > 0)
        {
            // The lerp parameter is timer squared, so the sprite travels from the end point back
            // to gunPosition, fast at first and slowing near the gun; at timer 0.5 it is a quarter
            // of the way out from the gun.
            throwToolSpriteRenderer.gameObject.transform.position = Vector3.Lerp(gunPosition, throwToolEndPoint, throwToolTimer*throwToolTimer);
            // throwToolSpeed sets the duration: at 2 the flight lasts half a second.
            throwToolTimer -= Time.deltaTime * throwToolSpeed;
            if (throwToolTimer < 0.5f)
            {
                throwToolSpriteRenderer.sprite = allGunSprites[ToolTypes.tool == ToolTypes.ToolType.Axe ? 3 : 2][4];
            }
            if (throwToolTimer<=0)
            {
                throwToolSpriteRenderer.gameObject.SetActive(false);
                srGun.enabled = true;
            }
        }

        if (ToolTypes.tool == ToolTypes.ToolType.Axe && RG.gm.levelManager.isAxePowering)
        {
            axePowerScale.enabled = true;
            // Charge grows linearly while powering; with axePowerIncSpeed 0.5 a full charge takes
            // two seconds, and Clamp01 holds it at 1 after that.
            RG.gm.levelManager.axePower += axePowerIncSpeed * Time.deltaTime;
            RG.gm.levelManager.axePower = Mathf.Clamp01(RG.gm.levelManager.axePower);
            axePowerScale.gameObject.transform.localScale = new Vector3(RG.gm.levelManager.axePower * 0.2334f, axePowerScale.gameObject.transform.localScale.y, 1); // 0.73 -> 100%; 0.5 -> 68%
        }
        else if (axePowerScale.enabled)
        {
            // Runs once after charging stops or the tool changes, hiding the bar and clearing the
            // level manager's powering flag.
            axePowerScale.enabled = false;
            RG.gm.levelManager.isAxePowering = false;
        }

        // Run mode follows only the press and release edges of L, so OnSprayStartHandler turning
        // it off lasts until L is pressed again.
        if(RG.input.GetButtonDown(RgInputManager.GameButtonType.L))
        {
            isRunModeEnabled = true;
        }
        if (RG.input.GetButtonUp(RgInputManager.GameButtonType.L))
        {
            isRunModeEnabled = false;
        }

        Vector2 direction = Vector2.zero;
        float power = 0;
        // No movement in bonus mode, on the tool wheel or during a transaction block; direction
        // stays zero, so the character decelerates to a stop.
        if (GameManager.instance.levelManager.currentLevelStatusType != LevelStatusType.BonusMode
            && GameManager.instance.levelManager.currentLevelStatusType != LevelStatusType.ToolWheel
            && !GameManager.isTransactionBlock)
        {
            if (isMovementsOverriddenTo != new Vector2(-1, -1))
            {
                // Unnormalized vector to the target; the normalization below keeps the speed the
                // same at any distance.
                direction = isMovementsOverriddenTo - (Vector2)transform.position;
                power = 1;
            }
            else if (!isMovementBlocked && !GameManager.isPopupOpened && !GameManager.instance.levelManager.levelMenuButtons.activeSelf)
            {
                float v = RG.input.GetAxis(RgInputManager.AxesType.Vertical);
                float h = RG.input.GetAxis(RgInputManager.AxesType.Horizontal);
                float inputMagnitude = new Vector2(h, v).magnitude;
                // Stick dead zone: a magnitude of 0.25 or less falls through to the digital
                // buttons. A stick at 0.6 moves at 0.6 of moveSpeed and plays the animation at 0.6
                // speed.
                if (inputMagnitude > 0.25f)
                {
                    power = inputMagnitude;
                    direction = new Vector2(h, v);
                }
                else
                {
                    // Opposite buttons cancel, and two perpendicular ones give (1, 1), which the
                    // later normalize shortens to unit length so diagonals are not faster.
                    if (RG.input.GetButton(RgInputManager.GameButtonType.Up))
                    {
                        direction += new Vector2(0, 1);
                        tempHalloween = false;
                    }
                    if (RG.input.GetButton(RgInputManager.GameButtonType.Down))
                    {
                        direction += new Vector2(0, -1);
                    }
                    if (RG.input.GetButton(RgInputManager.GameButtonType.Left))
                    {
                        direction += new Vector2(-1, 0);
                        tempHalloween = false;
                    }
                    if (RG.input.GetButton(RgInputManager.GameButtonType.Right))
                    {
                        direction += new Vector2(1, 0);
                    }
                    if (direction != Vector2.zero)
                    {
                        power = 1;
                    }
                }
            }
        }

        if (direction != Vector2.zero)
        {
            // The step timer only runs while moving; a step sound plays every timerStepStepMax
            // seconds, and only in the gameplay scene.
            timerStep -= Time.deltaTime;
            if (timerStep < 0 && GameManager.instance.currentGameScene == GameManager.GameScene.LevelGameplayScene)
            {
                timerStep = timerStepStepMax;

                RG.sound.PlaySound(SoundTypes.SoundType.Step);
            }
            // The run trigger fires once on entering movement, not every frame.
            if (!isRunning)
            {
                animator.SetTrigger("run");
                isRunning = true;
            }
            animator.speed = power;
        }
        else if (isRunning)
        {
            if (!tempHalloween)
                animator.SetTrigger("idle");
            // The idle animation is frozen while the garbage bag is carried.
            animator.speed = hasGarbage ? 0 : 1;
            isRunning = false;
        }

        direction = direction.normalized;

        // Default 5 units per second at full power; run mode multiplies this to 8.25, but not
        // while movement is overridden.
        Vector2 targetVelocity = direction * moveSpeed * power;
        if (isMovementsOverriddenTo == new Vector2(-1, -1))
            if (isRunModeEnabled)
            {
                targetVelocity *= 1.65f;
            }

        // Exponential approach: with acceleration 10 at 60 fps, about 17% of the remaining gap
        // closes each frame.
        currentVelocity = Vector2.Lerp(currentVelocity, targetVelocity, acceleration * Time.deltaTime);

        // Facing changes only while there is input and horizontal speed passes ±2, so drift and
        // small sideways motion never flip the sprite; flipX is set when moving right.
        if (direction != Vector2.zero)
        {
            if (currentVelocity.x > 2)
                sr.flipX = true;
            else if (currentVelocity.x < -2)
                sr.flipX = false;
        }

        if (GameManager.lm.currentLevelStatusType == LevelStatusType.RoomWashing)
        {
            // && binds tighter than ||: recoil applies when running, with the hard power washing
            // tool, or with the leaf blowing tool in main washing mode.
            if (isRunning || ToolTypes.tool == ToolTypes.ToolType.PowerWashingHardTool || ToolTypes.tool == ToolTypes.ToolType.LeafBlowingTool && RG.gm.levelManager.isWashingMainMode)
            {
                // Pushes the character against the spray direction, scaled by the tool's SpeedInc.
                currentVelocity -= ToolTypes.SpeedInc() * (Vector2)GameManager.lm.sprayController.direction;
            }
        }

        // Wind is added after smoothing, so the acceleration factor does not damp it in the frame
        // it is applied.
        currentVelocity += RG.gm.levelManager.wind;

        // Cancels the fractional part of the world position so the sprite lands on whole units: at
        // (10.3, 4.7) the offset is (-0.3, -0.7). A flipped sprite also shifts 28 units right.
        sr.transform.localPosition = (sr.flipX ? new Vector3(28, 0) : Vector3.zero) - new Vector3(transform.position.x - Mathf.Floor(transform.position.x), transform.position.y - Mathf.Floor(transform.position.y));

        // -5000 sends the gun behind everything while the bag is carried; otherwise it draws two
        // above the body.
        srGun.sortingOrder = hasGarbage ? -5000 : (sr.sortingOrder + 2);

        startSplashesRenderer.sortingOrder = isBack ? (sr.sortingOrder - 1) : (sr.sortingOrder + 1);

        // In bonus mode, aim, facing and gun frame stay as they were.
        if (GameManager.instance.levelManager.currentLevelStatusType == LevelStatusType.BonusMode) return;

        Vector2 playerCenter = this.transform.position + playerCenterOffset;
        gunDirection = ((Vector2)GameManager.aimPosition - playerCenter).normalized;
        gunDirectionShrinked = (Vector2)new Vector3(gunDirection.x, gunDirection.y * gunYShrimp);
        // With gunDistance 10 and gunYShrimp 0.5, aiming straight up gives (0, 5) from the center
        // and aiming right gives (10, 0), plus gunFlipOffset to the right when the body is
        // flipped.
        gunPosition = playerCenter + gunDirectionShrinked * gunDistance + ((sr.flipX) ? new Vector2(gunFlipOffset, 0) : Vector2.zero);

        // Abs on x folds left and right aim together, so the angle runs from -90 (straight down)
        // to 90 degrees (straight up) on either side.
        testAngle = Mathf.Atan2(gunDirection.y, Mathf.Abs(gunDirection.x)) * (180 / 3.14159f);

        // With angleToBack 18, aiming above 18 degrees shows the character's back; blocked
        // movement forces the back pose too.
        bool isBackNow = (testAngle > angleToBack) || isMovementBlocked;

        // The animator and gun update only when the pose changes; the trigger replays run or idle
        // under the new isBack, and the gun is hidden while the back shows.
        if ((isBack != isBackNow))
        {
            animator.SetBool("isBack", isBackNow);
            isBack = isBackNow;
            animator.SetTrigger((isRunning) ? "run" : "idle");
            srGun.gameObject.SetActive(!isBackNow);
        }

        // Rounded to whole units, like the body sprite.
        srGun.gameObject.transform.position = new Vector3(Mathf.Round(gunPosition.x), Mathf.Round(gunPosition.y));

        // The gun faces the aim side, independent of the body's movement-based flip.
        srGun.flipX = gunDirection.x > 0;
        if (garbageBugSr.gameObject.activeSelf)
        {
            // The bag draws behind the body when the back shows and in front otherwise, with its
            // offset mirrored to the facing.
            garbageBugSr.sortingOrder = sr.sortingOrder + (isBack ? -2 : 2);
            garbageBugSr.flipX = sr.flipX;
            garbageBugSr.gameObject.transform.localPosition = sr.flipX ? new Vector3(17, -11) : new Vector3(10, -11);
        }
        // These indices match the order in which Awake filled allGunSprites.
        int currentToolGunIndex = ToolTypes.tool switch
        {
            ToolTypes.ToolType.LeafBlowingTool => 1,
            ToolTypes.ToolType.Pickaxe => 2,
            ToolTypes.ToolType.Axe => 3,
            _ => 0,
        };
        // The first threshold that the angle exceeds wins, so the thresholds must descend;
        // anything at or below angleGunValues[4] uses frame 5.
        if (testAngle > angleGunValues[0])
        {
            srGun.sprite = allGunSprites[currentToolGunIndex][0];
        }
        else if (testAngle > angleGunValues[1])
        {
            srGun.sprite = allGunSprites[currentToolGunIndex][1];
        }
        else if (testAngle > angleGunValues[2])
        {
            srGun.sprite = allGunSprites[currentToolGunIndex][2];
        }
        else if (testAngle > angleGunValues[3])
        {
            srGun.sprite = allGunSprites[currentToolGunIndex][3];
        }
        else if (testAngle > angleGunValues[4])
        {
            srGun.sprite = allGunSprites[currentToolGunIndex][4];
        }
        else
        {
            srGun.sprite = allGunSprites[currentToolGunIndex][5];
        }

    }


    void FixedUpdate()
    {
        // Adds the platform displacement collected since the last physics step, then clears it so
        // it is applied only once.
        rb.MovePosition(rb.position + currentVelocity * Time.fixedDeltaTime + updateOfPositionFromMovingPlatforms);
        updateOfPositionFromMovingPlatforms = Vector3.zero;
    }
    void OnSprayStartHandler()
    {
        // Run mode is dropped when spraying starts.
        isRunModeEnabled = false;
    }
}
