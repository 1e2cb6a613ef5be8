/*
 * Hides the wall object while the character is to the right of the slanted line x = wallThreshold1
 * + y * wallThresholdAngle, and shows it otherwise. The level-start handler does nothing.
 */
using UnityEngine;

public class LevelBreadBin : MonoBehaviour {
    
    public float wallThreshold1;
    public float wallThresholdAngle;
    public GameObject wallObject;

    private void Start() {
        RG.gm.levelManager.onLevelStartAction += OnLevelBreadBinStart;
        OnLevelBreadBinStart();
    }

    private void Update() {
        Vector3 characterPos = GameManager.character.transform.position;
        bool isRightOfWall = characterPos.x > wallThreshold1 + characterPos.y * wallThresholdAngle;
        if (isRightOfWall && wallObject.activeSelf) {
            wallObject.SetActive(false);
        } else if (!isRightOfWall && !wallObject.activeSelf) {
            wallObject.SetActive(true);
        }
    }
    
    private void OnLevelBreadBinStart() {
        if (gameObject.activeInHierarchy) {

        }
    }

}
