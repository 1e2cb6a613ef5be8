/*
 * Serializable data records that pair a bonus type with its sprites, depth layering and
 * molded-sprite material.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BonusModel
{
    public BonusType bonusType;
    public Sprite backgroundSprite;
    public Sprite moldedSprite;
    public Sprite additionalSprite;
    /// <summary>
    /// Set by BonusController after filling; while it is zero, the reported dirt stays at 1.
    /// </summary>
    public float maxMoldAlpha;
    public BonusCategory bonusCategory;
}

[System.Serializable]
public class BonusDepthSettings
{
    public BonusType bonusType;
    public Sprite depthSprite;
    public Color depthSpriteColor;
    public float depthValue;
}

[System.Serializable]
public class BonusMoldedSpriteMaterials
{
    public BonusType bonusType;
    public Material moldedSpriteMaterial;
}
