/*
 * Declares plain serializable data records for levels: camera bounds, player start, mission text
 * and rewards, and item placements for each level; leaf settings for each level; and entries that
 * pair a LevelType with a bonus or an extra item to clean. None of them hold logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Localization;

[System.Serializable]
public class LevelModel
{
    public LevelType levelType;
    public string displayName;
    public UnityEngine.Vector2 playerInitPosition;
    public UnityEngine.Vector2 minCamPosition, maxCamPosition;
    public List<UnityEngine.GameObject> levelRoomsAndObjects; 
    [UnityEngine.SerializeField] public List<LevelItemModel> itemsOnLevel;
    public string missionText;
    public int missionFreshCash;
    public int missionCoins;
    public UnityEngine.Sprite missionGuy;
    public UnityEngine.Vector2 missionPoint;
}

[Serializable]
public class LevelWithLeafs
{
    public LevelType levelType;
    public List<LevelLeafBunch> levelLeafBunches;
    public UnityEngine.Vector4 leafBorderUpRight, leafBorderUpLeft, leafBorderDownRight, leafBorderDownLeft;
    /// <summary>
    /// riceColor starts as white unless an entry sets another color.
    /// </summary>
    public UnityEngine.Color riceColor = UnityEngine.Color.white;
    public bool isGarbageCollectLevel;
}

[Serializable]
public class LevelItemModel
{
    public ItemToCleanType itemToCleanType;
    public ItemToCleanData itemToCleanData;
    public UnityEngine.Vector2 position;
    public float growSpeed;
    public float lerpSpray;
    public float shrink;
    public float radiusMult;
}

[Serializable]
public class LevelBonus
{
    public LevelType levelType;
    public BonusType bonusType;
}

[Serializable]
public class LevelAdditionalItemToClean
{
    public LevelType levelType;
    public ItemToClean itemToClean;
}
