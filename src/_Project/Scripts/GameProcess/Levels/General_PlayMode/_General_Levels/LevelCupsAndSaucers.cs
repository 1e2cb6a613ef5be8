/*
 * Shows the dirty background only while entry 4 of openedLevelIndexes is below 5, rechecked at
 * Start and on each level start.
 */
using UnityEngine;

public class LevelCupsAndSaucers : MonoBehaviour
{

    public GameObject backDirty;

    private void Start()
    {
        GameManager.lm.onLevelStartAction += OnLevelCasStart;
        OnLevelCasStart();
    }

    private void OnLevelCasStart()
    {
        if (gameObject.activeInHierarchy)
        {
            backDirty.SetActive(RG.data.css.openedLevelIndexes[4] < 5);
        }
    }
}
