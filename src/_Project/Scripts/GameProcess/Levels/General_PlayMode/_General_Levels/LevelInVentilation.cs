/*
 * Drives an oscillating wind each frame: a sine wave shaped by windPow sets the particle force
 * field's vertical direction and, scaled by windPower, the level's diagonal wind vector. Level
 * start turns on dustInAir.
 */
using UnityEngine;

public class LevelInVentilation : MonoBehaviour
{

    public float windPower;
    public float windPow;
    public float windFrequency;
    public ParticleSystemForceField windForceField;

    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelInVentilationStart;
        OnLevelInVentilationStart();
    }

    private void Update()
    {
        float wind = Mathf.Sin(Time.time * windFrequency) * 2;
        float sign = Mathf.Sign(wind);
        wind = Mathf.Abs(wind);
        // The magnitude is raised to windPow and the sign restored, so the direction is kept; e.g.
        // raw -0.5 with windPow 2 gives about -0.25.
        wind = Mathf.Pow(wind + 0.0001f, windPow) * sign;

        windForceField.directionY = -wind;
        wind *= windPower;
        // The wind's vertical part is minus half its horizontal part, giving a diagonal push.
        RG.gm.levelManager.wind = new Vector2(wind, -wind * 0.5f);
    }

    private void OnLevelInVentilationStart()
    {
        if (gameObject.activeInHierarchy)
        {
            RG.gm.levelManager.dustInAir.SetActive(true);
        }
    }
}
