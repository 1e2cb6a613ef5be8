using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The scene's data in its plainest working form: level orders, level models, items to clean, bonuses, tool sprites.
public static partial class SceneBuilder
{
    /// <summary>
    /// BuildBonuses and BuildLevel read what this puts on gm, so it comes before them.
    /// </summary>
    static void BuildData(GameManager gm)
    {
        LevelTypes levelTypes = Add<LevelTypes>("LevelTypes");
        // the base branch opens with the demo's first levels (GameManager.InitGameManager lists them; saves of older
        // versions are cut back to index 3); the other branches group the levels that share a branch's music
        // (LevelTypes.GetMusicTypeForALevel); the garage branch is the garage; the intro branch is the front door
        levelTypes.levelOrderBase = new List<LevelType>
        {
            LevelType.FridgeLevel1, LevelType.FridgeLevel2, LevelType.FridgeFreezer, LevelType.Table1, LevelType.GarageClean,
            LevelType.FridgeDoorBottom, LevelType.Coffee, LevelType.FridgeLevel3ForFly, LevelType.KitchenSink,
            LevelType.FridgeDoorLift, LevelType.DishDryer, LevelType.CatBowl, LevelType.KitchenDrawer,
            LevelType.BreakfastStation, LevelType.WindowPlant, LevelType.Oven, LevelType.CeilingFan, LevelType.JunkDrawer,
            LevelType.PipeMaze, LevelType.CupsAndSaucers
        };
        levelTypes.levelOrderLeafBlower = new List<LevelType> { LevelType.Table2, LevelType.Shelfs, LevelType.MicrowaveRoof, LevelType.MicrowaveTable, LevelType.Floor };
        levelTypes.levelOrderGarage = new List<LevelType> { LevelType.Garage };
        levelTypes.levelOrderAxe = new List<LevelType> { LevelType.APackageOfCookies, LevelType.SpiceRack, LevelType.Ventilation, LevelType.BreadBin };
        levelTypes.levelOrderFlame = new List<LevelType> { LevelType.FridgeFreezerJuice, LevelType.Sewers, LevelType.BehindTheFridge, LevelType.CanCastle, LevelType.GarbageZone };
        levelTypes.levelOrderComboLevels = new List<LevelType> { LevelType.InsideTheWall, LevelType.InsideTheVentilation, LevelType.GasStovetop, LevelType.GroundBeef };
        levelTypes.levelOrderIntroLevels = new List<LevelType> { LevelType.IntroDoor };
        levelTypes.levels = new List<LevelModel>();
        foreach (LevelType levelType in Enum.GetValues(typeof(LevelType)))
        {
            // Every other value gets a model; NoneCurrentBranchIsBeaten gets none.
            if (levelType != LevelType.NoneCurrentBranchIsBeaten)
            {
                levelTypes.levels.Add(new LevelModel { levelType = levelType, displayName = levelType.ToString(), missionGuy = Blank(16, 16), itemsOnLevel = new List<LevelItemModel>(), levelRoomsAndObjects = new List<GameObject>() });
            }
        }

        gm.levelTypes = levelTypes;
        gm.balanceParameters = Add<BalanceParameters>("BalanceParameters");

        SpriteCollections spriteCollections = Add<SpriteCollections>("SpriteCollections");
        int toolCount = Enum.GetValues(typeof(ToolTypes.ToolType)).Length;
        spriteCollections.toolSprites = Blanks(toolCount, 24, 24);
        spriteCollections.toolSpritesBig = Blanks(toolCount, 32, 32);
        // Two mode sprites a tool: six tool types would give 12.
        spriteCollections.toolModeSprites = Blanks(toolCount * 2, 12, 12);
        spriteCollections.buttonSprites = Blanks(2, 44, 22);

        BonusTypes bonusTypes = Add<BonusTypes>("BonusTypes");
        bonusTypes.bonusModels = new List<BonusModel>();
        bonusTypes.randomGachaBonuses = new List<BonusType>();
        foreach (BonusType bonusType in Enum.GetValues(typeof(BonusType)))
        {
            if (bonusType == BonusType.None)
            {
                continue;
            }

            string name = bonusType.ToString();
            // The category comes from how the name starts: StickerEgg is a sticker, Coin5 a coin,
            // CdDiscPiano, VhsSky and EjectIcon are discs, and anything else (ToyStar, Broccoli)
            // is a toy; renaming a value can change its category.
            BonusCategory category = name.StartsWith("Sticker") ? BonusCategory.Sticker
                : name.StartsWith("Coin") ? BonusCategory.Coin
                : name.StartsWith("Cd") || name.StartsWith("Vhs") || bonusType == BonusType.EjectIcon ? BonusCategory.Disc
                : BonusCategory.Toy;
            bonusTypes.bonusModels.Add(new BonusModel { bonusType = bonusType, bonusCategory = category, backgroundSprite = Blank(32, 32), moldedSprite = Blank(32, 32) });
            // Only stickers and toys enter the gacha pool; coins and discs never do.
            if (category == BonusCategory.Sticker || category == BonusCategory.Toy)
            {
                bonusTypes.randomGachaBonuses.Add(bonusType);
            }
        }

        gm.bonusTypes = bonusTypes;

        // one ItemToCleanData per item type, named as the type, with ItemToCleanTypesTbd's own tables; GetNameByType
        // logs the types it has no name for: the scene's assets were made without that noise
        TextWriter output = Console.Out;
        // The finally restores the console even when one of the table lookups throws.
        Console.SetOut(TextWriter.Null);
        try
        {
            foreach (ItemToCleanType type in Enum.GetValues(typeof(ItemToCleanType)))
            {
                ItemToCleanData data = ScriptableObject.CreateInstance<ItemToCleanData>();
                data.name = type.ToString();
                data.type = type;
                data.uniqueName = type.ToString();
                data.displayName = ItemToCleanTypesTbd.GetNameByType(type);
                data.minPercentMultiplier = ItemToCleanTypesTbd.MinPercentMultCustom(type);
                data.materialForSoundType = ItemToCleanTypesTbd.GetFilterNameByItem(type);
                data.mainSprite = Blank(64, 64);
                data.moldSprite = Blank(64, 64);
                // the code centres every item's picture (hit box, dirt) on its position: the VHS player's, at (-28, -114),
                // counts only its top 25 rows, above its table (top at y -107); the rest lies below the screen (y -108)
                if (type == ItemToCleanType.Vhs)
                {
                    data.pixelsToCheckMax = new Vector2Int(63, 25);
                }

                // One is registered per item type, named as its type.
                Resources.Register("ItemsToCleanData", data);
                if (type == ItemToCleanType.QrSteam)
                {
                    // QrSteam's data is also kept on gm.
                    gm.qrLevelItem = data;
                }
            }
        }
        finally
        {
            Console.SetOut(output);
        }
    }
}
