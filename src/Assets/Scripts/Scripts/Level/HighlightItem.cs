/*
 * Each frame, tints a highlight sprite from the level manager's mold value, and hides it at alpha
 * 0 while disabled or while the control renderer exists and is turned off.
 */
using UnityEngine;

public class HighlightItem : MonoBehaviour {
    public SpriteRenderer sr;
    public SpriteRenderer srControll;
    
    public bool isDisabled;


    private Vector3 highlightTestValues = new Vector3(0.5f, 0.7f, 1.0f);

    private void Update() {
        if (isDisabled) {
            sr.color = new Color(1,1,1,0);
            return;
        }
        
        if (srControll != null && !srControll.enabled) {
            sr.color = new Color(1,1,1,0);
            return;
        }
        
        float mold = RG.gm.levelManager.highlightMoldValue;

        // At mold 1 this gives green 0.7 and alpha 1. At mold 0 it gives green -0.3 and alpha 0.
        // Alpha is the square root of mold.
        float green = highlightTestValues.y - ((1 - mold) * highlightTestValues.z);
        sr.color = new Color(1, green, 1, Mathf.Pow(mold, highlightTestValues.x));
    }
}
