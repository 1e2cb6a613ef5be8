/*
 * Bobs the object up and down between a base height and base + increaseYPosition, using PingPong
 * on time and easing with SmoothStep. A pending offset in smoothlyUpdateInitialYPosition is moved
 * into the base height step by step after smoothDelay. StopLevitation makes the bob amplitude
 * shrink to zero.
 */
using UnityEngine;

public class LevitatorController : MonoBehaviour
{
    public float increaseYPosition;
    /// <summary>
    /// Phase offset added to time, so objects can bob out of step with each other.
    /// </summary>
    public float timeIncreaser;
    public float speedMultiple = 1;
    public float initialYPosition;
    public float smoothlyUpdateInitialYPosition;
    public float smoothSpeed = 0.08f;
    public float smoothDelay;
    public bool isEnabled = true;
    
    private bool isStoppingLevitation;

    void Start()
    {
        initialYPosition = transform.localPosition.y; //можно брать позицию родителя
    }

    private void FixedUpdate()
    {
        if(!isEnabled) return;

        if (Mathf.Abs(smoothlyUpdateInitialYPosition) > 0)
        {
            // The delay counts down in frames at 60 per second.
            if (smoothDelay > 0)
                smoothDelay -= 60 * Time.fixedDeltaTime;
            else
            {
                // смягчаем переход начальной позиции
                smoothlyUpdateInitialYPosition -= smoothSpeed * Mathf.Sign(smoothlyUpdateInitialYPosition) * 60 * Time.fixedDeltaTime;
                initialYPosition += (smoothSpeed * Mathf.Sign(smoothlyUpdateInitialYPosition) * 60 * Time.fixedDeltaTime);

                // With a pending 0.2 and steps of 0.08, the base gains 0.08 and then 0.08. The
                // leftover 0.04 is below one step, so it is added here directly and the total
                // moved is 0.2.
                if (Mathf.Abs(smoothlyUpdateInitialYPosition) < smoothSpeed * 60 * Time.fixedDeltaTime)
                {
                    initialYPosition += smoothlyUpdateInitialYPosition;
                    smoothlyUpdateInitialYPosition = 0;
                }
            }
        }

        // The amplitude shrinks by 1.2 per second and never goes below zero.
        if (isStoppingLevitation)
            increaseYPosition = Mathf.Max(0, increaseYPosition - 1.2f * Time.fixedDeltaTime);

        transform.localPosition = new Vector3(transform.localPosition.x, Mathf.SmoothStep(initialYPosition, initialYPosition + increaseYPosition, Mathf.PingPong(Time.time * speedMultiple + timeIncreaser, 1)), transform.localPosition.z);
    }

    public void StopLevitation()
    {
        isStoppingLevitation = true;
    }

    public void ResetInitialSpeed()
    {
        // Takes the current height as the base, which may be partway through a bob.
        initialYPosition = transform.localPosition.y;
    }
}
