/*
 * Each frame, hides a blocking wall only while the player is right of wallThreshold1 and item 0 is
 * cleaned, otherwise restores it. Once item 0 is cleaned the oven door is hidden, and every level
 * start shows the door again.
 */
using UnityEngine;

public class LevelOven : MonoBehaviour
{
    public float wallThreshold1;
    public GameObject wallObject;
    public GameObject ovenDoor;

    void Start()
    {
        // Subscribing re-runs the door reset on later level starts; the direct call applies it
        // immediately.
        RG.gm.levelManager.onLevelStartAction += OnLevelOvenStart;
        OnLevelOvenStart();
    }

    void Update()
    {
        bool isPlayerInRight = GameManager.character.transform.position.x > wallThreshold1;
        bool isMainBigItemCleaned = RG.gm.levelManager.itemsToClean[0].isCleaned;

        if (isPlayerInRight && isMainBigItemCleaned)
        {
            if (wallObject.activeSelf)
            {
                wallObject.SetActive(false);
            }
        }
        else if (!isPlayerInRight || !isMainBigItemCleaned)
        {
            if (!wallObject.activeSelf)
            {
                wallObject.SetActive(true);
            }
        }

        // The door is only hidden here; OnLevelOvenStart is where it is shown again.
        if (ovenDoor.activeSelf && isMainBigItemCleaned)
        {
            ovenDoor.SetActive(false);
        }
    }

    private void OnLevelOvenStart()
    {
        if (gameObject.activeInHierarchy)
        {
            ovenDoor.SetActive(true);
        }
    }
}
