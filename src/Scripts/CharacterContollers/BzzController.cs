/*
 * Wandering fly that reacts to spraying. A level-start handler resets its wetness. Update picks a
 * random heading every 1 to 4 seconds and pushes the fly away from the aim point while it is
 * sprayed during room washing. It also moves wetness up or down to switch between Base, Wet and
 * Sticky, which set full, half or zero speed, a tint and an animator trigger. The static
 * bzzPosition and instance expose the fly to other code.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class BzzController : MonoBehaviour
{
    public static Vector3 bzzPosition;
    public enum FlyState { Base, Wet, Sticky }

    public SpriteRenderer sr;
    public Rigidbody2D rb;
    public Vector2 moveDirection;
    public float timerRandom;

    public static BzzController instance;
    public Animator animator;

    public Vector3 wetAndStickyThresholds;
    public Vector3 positionOffsetForShader;

    public float baseSpeed = 5f;
    [FormerlySerializedAs("vvv")] public float sprayPushWeight = 50;
    public float drySpeed = 0.3f;

    public BzzController.FlyState flyState;
    private float wetness;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        instance = this;
        RG.gm.levelManager.onLevelStartAction += OnLevelStartForFlyHandler;
        // Called once directly so the first level also starts dry.
        OnLevelStartForFlyHandler();
    }

    private void OnLevelStartForFlyHandler()
    {
        if (gameObject.activeInHierarchy)
        {
            wetness = 0;
            SetState(FlyState.Base); 
        }
    }

    private void SetState(FlyState stateToSet)
    {
        // The guard fires the animator trigger only on a real state change.
        if (flyState == stateToSet) return;
        flyState = stateToSet;
        animator.SetTrigger(stateToSet.ToString());
        switch (stateToSet)
        {
            case FlyState.Base:
                sr.color = Color.white;
                break;
            case FlyState.Wet:
                // Heat tints appear only while the flamethrower tool is active; otherwise the
                // sprite stays white.
                sr.color = ToolTypes.tool == ToolTypes.ToolType.Flamethrowers ? new Color(1f, 0.55f, 0.45f) : Color.white;
                break;
            case FlyState.Sticky:
                RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.DROWN_FLY, false);
                sr.color = ToolTypes.tool == ToolTypes.ToolType.Flamethrowers ? new Color(1f, 0.35f, 0.15f) : Color.white;
                break;
        }
    }

    void Update()
    {
        // While a menu is open, the timer, the shared position and the wetness all freeze.
        if(RG.gm.levelManager.isMenuOpened) return;
        timerRandom -= Time.deltaTime;
        bzzPosition = transform.position + positionOffsetForShader;

        if (timerRandom < 0)
        {
            // Integer Range excludes the upper bound, so the next heading change comes after 1 to
            // 4 whole seconds.
            timerRandom = UnityEngine.Random.Range(1, 5);
            moveDirection = UnityEngine.Random.insideUnitCircle.normalized;
            float speed = flyState == FlyState.Base ? baseSpeed : ( flyState == FlyState.Sticky ? 0 : baseSpeed * 0.5f);
            rb.velocity = moveDirection * speed;
            UpdateFlip();
        }

        bool isWashing = false;
        if (RG.gm.levelManager.currentLevelStatusType == LevelStatusType.RoomWashing &&
            Vector3.Distance(bzzPosition, GameManager.aimPosition) < 12f)
        {
            Washing();
            isWashing = true;
        }

        // Wetness rises by 1 per second under spray and falls by drySpeed per second otherwise,
        // capped at wetAndStickyThresholds.z. With thresholds (1, 3, 5) and drySpeed 0.3, spraying
        // for just over 3 seconds makes the fly sticky, and drying from 5 to 3 takes about 6.7
        // seconds.
        wetness += isWashing ? Time.deltaTime : Time.deltaTime * -1f * drySpeed;
        wetness = Mathf.Clamp(wetness, 0f, wetAndStickyThresholds.z); 

        if (wetness > wetAndStickyThresholds.y)
        {
            SetState(FlyState.Sticky);
        }
        else if (wetness > wetAndStickyThresholds.x)
        {
            SetState(FlyState.Wet);
        }
        else
        {
            SetState(FlyState.Base);
        }
    }

    private void Washing()
    {
        float speed = flyState == FlyState.Base ? baseSpeed : ( flyState == FlyState.Sticky ? 0 : baseSpeed * 0.5f);
        // The push mixes the reverse spray direction, weighted by sprayPushWeight, with the offset
        // from the aim point. The result is normalised and scaled by 1.5 times the state speed, so
        // a sticky fly stays put.
        rb.velocity = (-new Vector3(GameManager.playerToAimDir.x,GameManager.playerToAimDir.y) * sprayPushWeight + 
                       (bzzPosition - GameManager.aimPosition)).normalized * speed * 1.5f;
        UpdateFlip();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Vector2 normal = collision.contacts[0].normal;
        moveDirection = Vector2.Reflect(moveDirection, normal).normalized;
        rb.velocity = moveDirection * (flyState == FlyState.Base ? baseSpeed : ( flyState == FlyState.Sticky ? 0 : baseSpeed * 0.5f));
        UpdateFlip();
    }

    private void UpdateFlip()
    {
        // The ±2 dead band keeps the current facing when horizontal speed is small.
        if (rb.velocity.x > 2)
        {
            sr.flipX = true;
        }
        else if (rb.velocity.x < -2)
        {
            sr.flipX = false;
        }
    }
}
