/*
 * Each frame tilts toward the cursor: the offset divided by distanceMax, clamped to ±1, times 20
 * degrees times manualTiltAmount, so with the defaults a cursor 50 to the right gives 10 degrees
 * of yaw.
 */
using UnityEngine;

public class RotatorComponent : MonoBehaviour
{
    public float manualTiltAmount = 1f;
    public float distanceMax = 100f;

    private const float MaxTiltAngle = 20f;

    private void Update()
    {
        Vector3 toCursor = RG.gm.cursorController.transform.position - transform.position;
        float tiltX = Mathf.Clamp(toCursor.x / distanceMax, -1f, 1f);
        float tiltY = Mathf.Clamp(toCursor.y / distanceMax, -1f, 1f);

        transform.rotation = Quaternion.Euler(-tiltY * MaxTiltAngle * manualTiltAmount, tiltX * MaxTiltAngle * manualTiltAmount, 0f);
    }
}
