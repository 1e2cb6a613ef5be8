/*
 * Simulates one loose leaf on a flat floor. Tool impulses set its velocity, level wind pushes it
 * once it has been disturbed, drag slows it, and a circle cast bounces it off solid colliders.
 * After OutOfFloor it stops colliding, its sprite falls along a fake height arc, and the object
 * deactivates after a short random delay. Init resets all of this state when a leaf is placed
 * again.
 */
using UnityEngine;

public class LeafController : MonoBehaviour
{
    public float drag = 0.5f;
    public float bounceDamping = 0.6f;
    public float radius = 0.08f;
    public float adhesionSpeedThreshold = 0.2f;
    public float speedLimit = 10f;
    public float adhesionDetachThreshold = 1.2f;

    public LayerMask solidMask;
    public SpriteRenderer sr;
    /// <summary>
    /// Seconds since the last accepted impulse; reset to 0 there and counted up every frame.
    /// </summary>
    public float timerAfterImpulse = 1000;

    public bool isVelocityApplied;
    public bool stuck; // Persistent adhesion state

    public bool isDirty;

    public SpriteRenderer srHighlight;

    public Vector2 velocity;
    private float deathTimer;

    private bool isGravityEnabled;
    private float zHeight;
    private float zVelocity;

    private float windMultiplier;

    public Vector3 pos => transform.position;

    public void Init(Vector2 position)
    {
        transform.position = position;
        stuck = false;
        velocity = Vector2.zero;
        isGravityEnabled = false;
        zHeight = 0f;
        zVelocity = 0f;
        sr.sortingOrder = 150;
        sr.gameObject.transform.localPosition = Vector3.zero;
        timerAfterImpulse = 1000;
        isDirty = false;
        // A random wind response for each leaf, so leaves drift apart.
        windMultiplier = Random.Range(0.265f, 0.5f);
    }

    void Update()
    {
        if (isGravityEnabled)
        {
            deathTimer -= Time.deltaTime;
            if (deathTimer < 0)
            {
                gameObject.SetActive(false);
                return;
            }
            // Custom gravity arc
            zVelocity += GameManager.lm.leafManager.leafGravity * Time.deltaTime;
            // zHeight drops by zVelocity each frame and the child sprite follows, while the root
            // keeps moving on the floor plane.
            zHeight -= (zVelocity);
            sr.gameObject.transform.localPosition = Vector3.up * zHeight;
        }

        timerAfterImpulse += Time.deltaTime;

        ApplyLevelWind();

        // Any speed below speedLimit (default 10) is zeroed, so wind and impulses must add up to
        // at least that before the leaf moves.
        if (velocity.magnitude < speedLimit)
            velocity = Vector2.zero;

        // Physics calculations
        Vector2 newVelocity = velocity * Mathf.Max(0f, 1f - drag * Time.deltaTime);
        Vector2 nextPos = (Vector2)transform.position + newVelocity * Time.deltaTime;

        Vector2 moveDelta = nextPos - (Vector2)transform.position;
        float distance = moveDelta.magnitude;

        // Collision detection
        if (!isGravityEnabled && distance > 0.001f)
        {
            // Only leaves on the floor moving more than 0.001 reach this cast; falling leaves pass
            // through everything.
            RaycastHit2D hit = Physics2D.CircleCast(transform.position, radius, moveDelta.normalized, distance, solidMask);

            if (hit.collider != null)
            {
                Vector2 normal = hit.normal;
                Vector2 bounce = Vector2.Reflect(newVelocity, normal) * bounceDamping;

                // Placed just outside the contact along the normal, so the next cast does not
                // begin inside the wall.
                transform.position = hit.point + normal * (radius + 0.001f);
                velocity = bounce;

                // Weak bounces below adhesionSpeedThreshold end the motion.
                if (velocity.magnitude < adhesionSpeedThreshold)
                    velocity = Vector2.zero;
            }
            else
            {
                transform.position = nextPos;
                velocity = newVelocity;
            }
        }
        else
        {
            transform.position = nextPos;
            velocity = newVelocity;
        }
    }

    public void OutOfFloor(int? updatedLayer)
    {
        if (!isGravityEnabled)
        {
            isGravityEnabled = true;
            deathTimer = Random.Range(1.3f, 1.6f);
            zHeight = 0f;
            zVelocity = 0f;

            if (updatedLayer != null)
            {
                sr.sortingOrder = (int)updatedLayer;
            }
        }
        else
        {
            Debug.LogWarning("leaf out of floor that alreadyt out of flooooe");
        }
    }

    public void ApplyLevelWind()
    {
        // Wind only affects leaves that an impulse has already touched.
        if (isDirty)
        {
            var windVelocity = RG.gm.levelManager.wind * windMultiplier;
            velocity += windVelocity;
        }
    }

    public void ApplyWindImpulse(Vector2 impulse)
    {
        // Impulses of magnitude 0.1 or less neither mark the leaf dirty nor darken it.
        if (impulse.sqrMagnitude > 0.01f)
        {
            isDirty = true;
            if (ToolTypes.tool == ToolTypes.ToolType.Flamethrowers)
            {
                // The achievement is requested once, guarded by the spray controller's flag.
                if (!RG.gm.levelManager.sprayController.wasRiceFlamed)
                {
                    RG.gm.levelManager.sprayController.wasRiceFlamed = true;
                    RG.achievements.SetAchievementToServices(AchievementTypes.AchievementType.FLAME_RICE);
                }
                float sub = 0.01f;
                Color col = sr.color;
                // Each flamethrower impulse darkens the leaf by 0.01 per channel; the
                // three-argument Color resets alpha to 1.
                sr.color = new Color(col.r - sub, col.g - sub, col.b - sub);
            }
        }

        if (stuck)
        {
            // A stuck leaf needs an impulse of at least adhesionDetachThreshold and then takes
            // that impulse as its whole velocity; weaker impulses are ignored.
            if (impulse.magnitude >= adhesionDetachThreshold)
            {
                stuck = false;
                timerAfterImpulse = 0;
                velocity = impulse; // Break free
            }
            // otherwise, remain stuck
        }
        else
        {
            timerAfterImpulse = 0;
            // Free leaves add impulses to their current velocity.
            velocity += impulse;
        }
    }
}
