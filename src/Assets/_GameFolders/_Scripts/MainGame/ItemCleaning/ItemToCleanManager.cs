/*
 * Spawns cleanable items from a prefab and keeps every spawned item in itemsToClean.
 * SetAnItemToClean either builds item data on the spot for the special name GarageCustomToy, using
 * the caller's sprite, or looks the data up by unique name in GameManager's list. It then applies
 * the per-call radius, foam and shrink settings and turns on water trails when the data asks for
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marked serializable so Unity can store its fields inside inspector lists.
/// </summary>
[System.Serializable]
public class LevelLeafBunch
{
    public Vector2 leafBunchPosition;
    public Vector3 leafBunchRadiusMinMaxPow;
    public int leafCount;
}

public class ItemToCleanManager : MonoBehaviour
{
    public GameObject itemToCleanPrefab;
    public List<ItemToClean> itemsToClean;

    void Start()
    {
        itemsToClean = new List<ItemToClean>();
    }

    void Update()
    {
        
    }

    public ItemToClean SetAnItemToClean(string itemToCleanUniqueName, Vector3 position, float growingSpeed = 0.08f, float initSprayLerp = 0.12f, float shrinkX = 1f, float radiusMult = 1f, Sprite customSprite = null)
    {
        ItemToClean itemToClean = Instantiate(itemToCleanPrefab, position, Quaternion.identity).GetComponent<ItemToClean>();

        // For this name, customSprite supplies both the main and the mold sprite, so callers
        // should pass one.
        if (itemToCleanUniqueName == "GarageCustomToy")
        {
            itemToClean.itemToCleanData = ScriptableObject.CreateInstance<ItemToCleanData>();
            itemToClean.itemToCleanData.uniqueName = "GarageCustomToy";
            itemToClean.itemToCleanData.displayName = "Toy";
            itemToClean.itemToCleanData.mainSprite = customSprite;
            itemToClean.itemToCleanData.moldSprite = customSprite;
            itemToClean.itemToCleanData.baseLayer = 988;
            itemToClean.itemToCleanData.isMoldInv = true;
            itemToClean.itemToCleanData.isFoamable = true;
            itemToClean.itemToCleanData.pixelsToCheckMin = new Vector2Int(0, 0);
            itemToClean.itemToCleanData.pixelsToCheckMax = new Vector2Int(-1, -1);
            itemToClean.itemToCleanData.maxMoldAlphaValue = 9999f;
            itemToClean.itemToCleanData.minPercentMultiplier = 6f;
            itemToClean.itemToCleanData.setWaterTrails = true;
            itemToClean.itemToCleanData.materialForSoundType = MaterialForSoundType.Waterfall;
        } else
        {
            bool found = false;
            // The first entry with a matching unique name wins. If none matches, an error is
            // logged and the item keeps whatever data the prefab had, which the water-trail check
            // below then reads.
            GameManager.instance.allItemsToCleanData.ForEach(itc => { if (!found && itc.uniqueName == itemToCleanUniqueName) { found = true; itemToClean.itemToCleanData = itc; } });
            if (!found) Debug.LogError("itemToCleanType not found " + itemToCleanUniqueName);
        }

        // The radius is the shared base scaled per item, for example a base of 10 with radiusMult
        // 1.5 gives 15.
        itemToClean.initRadius = GameManager.balance.initRadiusForLevels * radiusMult;
        itemToClean.isLevelObject = true;
        itemToClean.initSprayLerp = initSprayLerp;//about foam thickness
        itemToClean.growingSpeed = growingSpeed;//about foam appear speed;
        itemToClean.shrinkX = shrinkX;
        // Covers calls that arrive before Start has created the list.
        if(itemsToClean == null) itemsToClean = new List<ItemToClean>();
        itemsToClean.Add(itemToClean);
        if (itemToClean.itemToCleanData.setWaterTrails) itemToClean.SetWaterTrail(true);
        return itemToClean;
    }

}
