/*
 * Pulses a sprite's alpha between alphaMin and alphaMax at a rate set by speed, with the RGB fixed
 * at white; a nonzero dynamicSpeedOffset makes the rate vary over time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlphaSmoothStep : MonoBehaviour
{
    public float alphaMin = 0.2f;
    public float alphaMax = 0.6f;
    public float speed = 0.1f;
    public SpriteRenderer spriteRenderer;
    public float dynamicSpeedOffset;

    private float initialSpeed;


    void Start()
    {
        // Base rate for the random changes, so offsets never add up over time.
        initialSpeed = speed;
        // The offset is read once here; changing it to nonzero later does not start the coroutine.
        if (dynamicSpeedOffset != 0)
        {
            StartCoroutine(ChangeSpeed());
        }
    }

    // Update is called once per frame
    void Update()
    {
        // PingPong runs 0 to 1 and back, so with speed 0.1 one full fade up and down takes 20
        // seconds; SmoothStep eases the ends.
        spriteRenderer.color = new Color(1, 1, 1,Mathf.SmoothStep(alphaMin, alphaMax, Mathf.PingPong(Time.time * speed, 1)));
    }

    IEnumerator ChangeSpeed()
    {
        while (true)
        {
            // Every 0.3 to 0.6 seconds the speed is redrawn within plus or minus the offset of the
            // starting speed.
            yield return new WaitForSeconds(Random.Range(0.3f,0.6f));
            speed = initialSpeed + Random.Range(-dynamicSpeedOffset, dynamicSpeedOffset);
        }
    }
}
