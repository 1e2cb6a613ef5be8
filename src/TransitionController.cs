/*
 * Animates one cell of a screen transition. After a countdown of frames, the cell scales from 0 to
 * 1 (isToBlack) or from 1 to 0 while spinning, and its sprite is hidden at scale 0.
 */
using UnityEngine;

public class TransitionController : MonoBehaviour
{
    // frames to wait before the cell starts to grow (isToBlack) or to shrink
    public int timer;
    public bool isToBlack;
    public float animationSpeed = 1;
    public Color color = Color.black;
    public float rotationSpeedMultiplier;
    public SpriteRenderer spriteRenderer;

    private float progress; // 0 - no cell, 1 - the cell covers its part of the screen
    private float angle;
    private int animationFrames;

    private void Start()
    {
        spriteRenderer.color = color;
        progress = isToBlack ? 0f : 1f;
        UpdateCell();
    }

    public void ReRunAnimation()
    {
        progress = isToBlack ? 0f : 1f;
        angle = 0f;
        animationFrames = 0;
        UpdateCell();
    }

    private void Update()
    {
        if (timer > 0)
        {
            timer--;
            return;
        }

        // At animationSpeed 1, a full grow or shrink takes a quarter of a second.
        progress = Mathf.Clamp01(progress + (isToBlack ? 1f : -1f) * animationSpeed * 4f * Time.deltaTime);
        animationFrames++;
        // Each frame adds more turn than the last: the multiplier times 360 on the first frame,
        // twice that on the second.
        angle += rotationSpeedMultiplier * animationFrames * 360f;
        UpdateCell();
    }

    private void UpdateCell()
    {
        spriteRenderer.enabled = progress > 0f;
        transform.localScale = new Vector3(progress, progress, 1f);
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }
}
