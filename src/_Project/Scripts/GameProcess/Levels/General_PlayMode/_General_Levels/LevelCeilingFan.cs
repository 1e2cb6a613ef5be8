/*
 * Moves the backKitchen sprite each frame to the camera position scaled by test.
 */
using UnityEngine;

public class LevelCeilingFan : MonoBehaviour
{

    public SpriteRenderer backKitchen;
    public float test;

    private void Update()
    {
        backKitchen.transform.position = RG.gm.cameraController.transform.position * test;
    }
}
