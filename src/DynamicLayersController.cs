/*
 * Gives each listed sprite renderer a sorting order from a base layer, its list index and the
 * object's world Y, so objects lower on screen draw above higher ones. This happens once shortly
 * after Start, or every frame when updateOnce is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicLayersController : MonoBehaviour
{
    public bool updateOnce = true;

    public List<SpriteRenderer> srs;

    public int baseLayer;

    private void Start()
    {
        if (updateOnce)
            StartCoroutine(delayUpdateLayers());
    }

    private void Update()
    {
        if (!updateOnce)
            UpdateLayers();
    }

    private IEnumerator delayUpdateLayers()
    {
        yield return new WaitForSeconds(0.001f);
        UpdateLayers();
    }

    /// <summary>
    /// For example, baseLayer 10, index 2 and Y 4.7 give 10 + 6 - 4 = 12, since the cast drops the
    /// fraction. Null entries in the list are skipped.
    /// </summary>
    public void UpdateLayers()
    {
        for (int i  = 0; i < srs.Count; i ++)
            if (srs[i])
                srs[i].sortingOrder = baseLayer + i * 3 - (int)transform.position.y;
    }
}
