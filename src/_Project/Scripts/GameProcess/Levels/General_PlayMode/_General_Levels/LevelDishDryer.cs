/*
 * Each frame, shows wallObject while the character is above both diagonal lines, and hides it as
 * soon as either test fails.
 */
using UnityEngine;

public class LevelDishDryer : MonoBehaviour
{

    public float wallThreshold1;
    public float wallThreshold2;
    public GameObject wallObject;
    
    private void Start()
    {
        RG.gm.levelManager.onLevelStartAction += OnLevelDishDryerStart;
        OnLevelDishDryerStart();
    }

    private void Update()
    {
        Vector3 p = GameManager.character.transform.position;
        bool isInTop = p.y > wallThreshold1 + p.x * 0.5f;
        bool isInLeft = p.y > wallThreshold2 - p.x * 0.5f;

        // The activeSelf checks skip SetActive when the object is already in the wanted state.
        if (isInTop & isInLeft && !wallObject.activeSelf)
        {
            wallObject.SetActive(true);
        }
        else if (!isInTop || !isInLeft)
        {
            if (wallObject.activeSelf) wallObject.SetActive(false);
        }
    }

    private void OnLevelDishDryerStart()
    {
        if (gameObject.activeInHierarchy)
        {
        }
    }
}
