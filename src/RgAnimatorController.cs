/*
 * Plays animator triggers, flips the sprite and slides the object from a start point to an end
 * point over time.
 */
using UnityEngine;

public class RgAnimatorController : MonoBehaviour
{
    public Animator animator;
    public SpriteRenderer sr;
    [SerializeField] private string defaultRunAnimationName = "Run";
    public float speed;

    /// <summary>
    /// A value of -1 means no move is running. SetMovingPositions sets it to 0, Update advances it
    /// by speed per second, and it goes back to -1 once it passes 1. A speed of 2 finishes a move
    /// in about half a second.
    /// </summary>
    private float movingTimer = -1f;
    private Vector3 startPosition;
    private Vector3 endPosition;

    private void Update()
    {
        if (movingTimer > -1f)
        {
            movingTimer += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(startPosition, endPosition, movingTimer);
        }
        if (movingTimer > 1f)
        {
            movingTimer = -1f;
        }
    }

    public void SetFlipX(bool value)
    {
        sr.flipX = value;
    }
    public void SetFlipY(bool value)
    {
        sr.flipY = value;
    }

    public void RunAnimation(string animationName = "")
    {
        animator.SetTrigger(animationName.Length > 0 ? animationName : defaultRunAnimationName);
    }

    public void SetMovingPositions(Vector3 startPosition, Vector3 endPosition, float speed = -1f)
    {
        movingTimer = 0f;
        this.startPosition = startPosition;
        this.endPosition = endPosition;
        // Passing -1, the default, keeps the current speed.
        if (speed > -1f)
        {
            this.speed = speed;
        }
    }
}
