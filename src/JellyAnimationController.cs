/*
 * Plays a short squash-and-stretch on the object's local scale, once when StartJellyAnimation is
 * called and again every periodMax seconds when that is not -1. Progress runs from 0 to 3 in three
 * phases of 0.1 s each. Local position is shifted against the scale change, and scale and position
 * are reset at the end.
 */
using UnityEngine;

public class JellyAnimationController : MonoBehaviour
{
    /// <summary>
    /// A value of 0 or more means the animation is playing. -1 means it is idle.
    /// </summary>
    public float jellyProgress;

    public Vector2 transformValueAccordingScale = new Vector2(6, -7);

    // основное время периода анимирования в секундах
    public float periodMax = -1;

    /// <summary>
    /// Scales how strongly the shape deforms. With volume 1 the shape goes to 0.8 × 1.15, then to
    /// 1.15 × 0.8, then back to 1 × 1.
    /// </summary>
    public float volume = 1;

    /// <summary>
    /// Starts at 1, so the first automatic replay comes once the timer passes periodMax.
    /// </summary>
    private float periodTimer = 1;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void StartJellyAnimation()
    {
        jellyProgress = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (periodMax > -1)
        {
            periodTimer += Time.deltaTime;

            if (periodTimer > periodMax)
            {
                periodTimer = 0;
                StartJellyAnimation();
            }
        }

        if (jellyProgress >= 0)
        {
            jellyProgress += Time.deltaTime * 10;

            float x = jellyProgress * jellyProgress * jellyProgress * volume;
            float x1 = (jellyProgress - 1) * volume;
            float x2 = (Helper.EaseOutPow(jellyProgress - 2, 3)) * volume;

            gameObject.transform.localScale =
                new Vector3(jellyProgress < 1 ? 1 - (x * 0.2f) : jellyProgress < 2 ? 0.8f + (x1 * 0.35f) : jellyProgress < 3 ? 1.15f - (x2 * 0.15f) : 1, 
                    jellyProgress < 1 ? 1 + (x * 0.15f) : jellyProgress < 2 ? 1.15f - (x1 * 0.35f) : jellyProgress < 3 ? 0.8f + (x2 * 0.2f) : 1, 
                    1);

            var scale = gameObject.transform.localScale;
            // Offsets the object as it scales. With x scale 0.8 and factor 6, it moves 1.2 on x.
            gameObject.transform.localPosition = new Vector3(transformValueAccordingScale.x * (1 - scale.x), transformValueAccordingScale.y * (1 - scale.y), 0);

            if (jellyProgress > 3)
            {
                jellyProgress = -1;
                gameObject.transform.localScale = new Vector3(1, 1, 1);
                gameObject.transform.localPosition = Vector3.zero;
            }
        }
    }
}
