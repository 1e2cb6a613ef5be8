/*
 * Hides microwaveRoofObjects while the character is above the line y = doorPosition - 0.5x and
 * shows them below it, calling SetActive only when the state differs.
 */
using UnityEngine;

public class LevelMicrowaveTable : MonoBehaviour
{

    public GameObject microwaveRoofObjects;

    public float doorPosition;
    
    private void Update()
    {
        Vector3 p = GameManager.character.transform.position;
        bool isUnderTheDoor = p.y > doorPosition - p.x * 0.5f;

        if (isUnderTheDoor && microwaveRoofObjects.activeSelf)
        {
            microwaveRoofObjects.SetActive(false);
        }
        else if (!isUnderTheDoor && !microwaveRoofObjects.activeSelf)
        {
            microwaveRoofObjects.SetActive(true);
        }
    }
}
