/*
 * At each level start, and once at Start, sets the water material's cut-off, spiral, alpha and
 * opacity values, but only while the current level type is Coffee.
 */
using UnityEngine;

public class LevelCoffeeController : MonoBehaviour
{

    public Material waterMaterial;

    private void Start()
    {
        // Subscribing and then calling directly applies the values now and on every later level
        // start.
        GameManager.lm.onLevelStartAction += OnLevelCoffeeStart;
        OnLevelCoffeeStart();
    }

    private void OnLevelCoffeeStart()
    {
        if (RG.gm.currentLevelType == LevelType.Coffee)
        {
            waterMaterial.SetVector("_CutOff", new Vector4(1, 1, -1, 2));
            waterMaterial.SetVector("_Spiral", new Vector4(0.38f, 1.06f, 2.17f, 0));
            waterMaterial.SetFloat("_Alpha", 1);
            waterMaterial.SetFloat("_Opacity", 0.31f);
        }
    }
}
