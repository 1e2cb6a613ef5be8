/*
 * Sets point filtering on each listed font's texture so glyphs render unsmoothed.
 */
using UnityEngine;

public class PixelFontFix : MonoBehaviour
{
    public Font[] fonts;
        
    void Start()
    {
        foreach (var f in fonts)
            f.material.mainTexture.filterMode = FilterMode.Point;
    }
}
