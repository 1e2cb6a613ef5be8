/*
 * Each frame sends the object's rotation as signed angles to the material, so that 350 degrees
 * becomes -10, with yaw scaled into _RotationX and pitch into _RotationY, each times its mult plus
 * its sum.
 */
using UnityEngine;

public class RotationToShader : MonoBehaviour
{
    public Material material;
    public float multX = 1f;
    public float multY = 1f;
    public float sumX;
    public float sumY;

    private void Update()
    {
        if (material == null)
        {
            return;
        }

        Vector3 angles = transform.eulerAngles;
        float angleX = angles.x > 180f ? angles.x - 360f : angles.x;
        float angleY = angles.y > 180f ? angles.y - 360f : angles.y;

        material.SetFloat("_RotationX", angleY * multX + sumX);
        material.SetFloat("_RotationY", angleX * multY + sumY);
    }
}
