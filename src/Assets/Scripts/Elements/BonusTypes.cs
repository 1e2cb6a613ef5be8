/*
 * Declares serializable records that pair a BonusType with a background color, an extra material
 * or a picker sprite, and a component that holds these and other bonus lists set in the inspector.
 * Its two static helpers depend only on the enum value, so they need no instance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BonusBackgroundSpriteColors
{
    public BonusType bonusType;
    public Color backgroundSpriteColor;
}

[System.Serializable]
public class BonusAdditionalSpriteMaterials
{
    public BonusType bonusType;
    public Material additionalSpriteMaterial;
}

[System.Serializable]
public class BonusPickerSprites
{
    public BonusType bonusType;
    public Sprite pickerSprite;
}

public class BonusTypes : MonoBehaviour
{
    public List<BonusModel> bonusModels;
    public List<BonusDepthSettings> bonusDepthSettings;
    public List<BonusMoldedSpriteMaterials> bonusMoldedSpriteMaterials;
    public List<BonusBackgroundSpriteColors> bonusBackgroundSpriteColors;
    public List<BonusAdditionalSpriteMaterials> bonusAdditionalSpriteMaterials;
    public List<BonusPickerSprites> bonusPickerSprites;
    public List<BonusType> randomGachaBonuses;
    public List<BonusType> useMainSpriteAsAdditionalTextureInShader;

    public static int GetPixelOffsetForToysToShelfs(BonusType bonusType)
    {
        switch (bonusType)
        {
            case BonusType.ToyStar: case BonusType.ToyKitty: return 1;
            case BonusType.ToyPando: return 2;
            case BonusType.Broccoli: return 7;
        }
        
        // Any bonus type with no case above returns 0.
        return 0;
    }
    
    public static float MinPercentMultCustom(BonusType bonusType)
    {
        // Tests the enum member name case-sensitively, so any bonus whose name begins with Vhs
        // returns 2 and every other bonus returns 1.
        if (bonusType.ToString().StartsWith("Vhs"))
        {
            return 2f;
        }
        
        return 1f;
    }
}
