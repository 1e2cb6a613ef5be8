/*
 * Each frame copies the world position into _Position with w 0, and does nothing while no material
 * is set.
 */
using UnityEngine;

public class TransformToShader : MonoBehaviour
{
    public Material material;

    private void Update()
    {
        if (material == null)
        {
            return;
        }

        Vector3 position = transform.position;
        material.SetVector("_Position", new Vector4(position.x, position.y, position.z, 0f));
    }
}
