/*
 * Shows the tea bag string while it has not been clicked and the first cleanable item is still
 * dirty, and hides it once clicked. If the item is clean and the string was never clicked, it is
 * left as it is.
 */
using UnityEngine;
public class LevelBreakfastStation : MonoBehaviour {
    
    public GameObject teaBagString;

    public bool isClicked;

    void Update() {
        if (!isClicked) {
            if (!RG.gm.levelManager.itemsToClean[0].isCleaned) {
                teaBagString.SetActive(true);
            }
        } else {
            teaBagString.SetActive(false);
        }
    }
}
