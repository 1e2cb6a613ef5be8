using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewItemData", menuName = "Item To Clean Data")]
public class ItemToCleanData : ScriptableObject
{
    [Header("Base Info")]
    public ItemToCleanType type;
    public string uniqueName;
    public string displayName;

    [Header("Visuals")]
    public Sprite mainSprite;
    public Sprite moldSprite;
    public Sprite moldAdditionalSprite;
    public Sprite shadowSprite;
    public bool isMoldInv;
    public bool isMoldAddInv;
    public bool isFlammable;
    public bool canBurnt;
    public bool forPickaxeOnly;
    public bool isFoamable;
    public bool setWaterTrails;
    public MaterialForSoundType materialForSoundType;
    public List<GameObject> prefabsTbdAfterCleaning;
    public Material altMaterial;

    [Header("Layers & Logic")]
    public int baseLayer = 200; // If make "100" => it will be displayed above "0" (grass) already at start
    public float mainSpriteAlpha = 1f;

    [Header("Multipliers")]
    public float minPercentMultiplier = 1; // For calculate final mold value (not actual steam value)

    [Header("Bounds")]
    // If mold is bigger/smaller than it's sprites => adjust these numbers
    public Vector2Int pixelsToCheckMin = Vector2Int.zero;
    public Vector2Int pixelsToCheckMax = new Vector2Int(63, 63); // Default is size of texture
                                                                 // Max alpha, which can be in mold sprite (e.g. for wood and linoleum = 140)
    public float maxMoldAlphaValue = 9999;
}
