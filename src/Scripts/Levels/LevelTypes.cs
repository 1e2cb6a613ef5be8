/*
 * Holds the level catalog as inspector-filled lists and defines the save slot data. LevelTypes
 * keeps LevelModel entries, seven ordered LevelType lists that GetAllLevelTypes returns together,
 * leaf, bonus and extra item settings, and a static mapping from LevelType to a music track.
 * SaveSlot stores currency, progress, flags and stats; NewSaveDataInit fills a fresh slot, and
 * CheckAndFixSavingFile repairs a loaded one by resetting or filling null lists and reports which
 * list was missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelTypes : MonoBehaviour
{
    [SerializeField] public List<LevelModel> levels;
    public List<LevelType> levelOrderBase, levelOrderGarage, levelOrderLeafBlower, levelOrderAxe, levelOrderFlame, levelOrderComboLevels, levelOrderIntroLevels;
    [SerializeField] public List<LevelWithLeafs> leafLevelSettings;
    [SerializeField] public List<LevelBonus> levelBonuses;
    [SerializeField] public List<LevelAdditionalItemToClean> levelAdditionalItemsToClean;

    /// <summary>
    /// Returns the seven order lists in the order Base, LeafBlower, Garage, Axe, Flame, Combo,
    /// Intro, which differs from their declaration order. The lists are added by reference, so
    /// editing an inner list changes the field itself.
    /// </summary>
    public List<List<LevelType>> GetAllLevelTypes()
    {
        List<List<LevelType>> allTypes = new List<List<LevelType>>();
        allTypes.Add(levelOrderBase);
        allTypes.Add(levelOrderLeafBlower);
        allTypes.Add(levelOrderGarage);
        allTypes.Add(levelOrderAxe);
        allTypes.Add(levelOrderFlame);
        allTypes.Add(levelOrderComboLevels);
        allTypes.Add(levelOrderIntroLevels);
        
        return allTypes;
    }

    /// <summary>
    /// Maps each listed level to one music track, and several levels share a track; any level not
    /// named, including a newly added LevelType, returns None.
    /// </summary>
    public static MusicTrackTypes.MusicTrackType GetMusicTypeForALevel(LevelType levelType)
    {
        switch (levelType)
        {
            case LevelType.FridgeFreezer: case LevelType.FridgeLevel1: 
            case LevelType.FridgeLevel2: case LevelType.Table1:
                return MusicTrackTypes.MusicTrackType.MusicLevels1;
            case LevelType.Coffee: case LevelType.FridgeLevel3ForFly: case LevelType.KitchenSink:
            case LevelType.FridgeDoorBottom: case LevelType.GarageClean:
                return MusicTrackTypes.MusicTrackType.MusicLevelsNightShift;
            case LevelType.FridgeDoorLift: 
            case LevelType.DishDryer: case LevelType.CatBowl: case LevelType.KitchenDrawer:
            case LevelType.BreakfastStation:
                return MusicTrackTypes.MusicTrackType.MusicLevels3_trailer;
            case LevelType.WindowPlant: case LevelType.Oven: case LevelType.CeilingFan:
            case LevelType.JunkDrawer: case LevelType.PipeMaze:
                return MusicTrackTypes.MusicTrackType.MusicLevelsDist;
            case LevelType.CupsAndSaucers:
                return MusicTrackTypes.MusicTrackType.MusicFSAmb;
            case LevelType.Table2: case LevelType.Shelfs: case LevelType.MicrowaveRoof: case LevelType.MicrowaveTable:
                return MusicTrackTypes.MusicTrackType.MusicLevelsABlowerRiseNShine;
            case LevelType.APackageOfCookies: case LevelType.SpiceRack: case LevelType.Ventilation: case LevelType.BreadBin:
                return MusicTrackTypes.MusicTrackType.MusicLevelsBAxe;
            case LevelType.FridgeFreezerJuice: case LevelType.Sewers: case LevelType.BehindTheFridge:
            case LevelType.CanCastle: case LevelType.GarbageZone:
                return MusicTrackTypes.MusicTrackType.MusicLevelsCFlame;
            case LevelType.InsideTheWall: case LevelType.InsideTheVentilation: case LevelType.GasStovetop: case LevelType.GroundBeef:
                return MusicTrackTypes.MusicTrackType.MusicLevelsDCombo;
            case LevelType.Garage:
                return MusicTrackTypes.MusicTrackType.MusicLevelsGarage;
            case LevelType.Floor:
                return MusicTrackTypes.MusicTrackType.MusicLevelsFloor;
            case LevelType.IntroDoor:
                return MusicTrackTypes.MusicTrackType.MusicSceneIntro;
        }
        
        return MusicTrackTypes.MusicTrackType.None;
    }
}

[Serializable]
public class SaveSlot
{
    public bool isExistSaving;
    
    public int freshCash;
    public int coins;
    /// <summary>
    /// Expression-bodied alias of currentLevelIndexes with no storage and no setter of its own;
    /// reading it returns that same list object.
    /// </summary>
    public List<int> openedLevelIndexes => currentLevelIndexes;
    public List<List<int>> upgrades;
    public List<int> currentLevelIndexes;
    public int currentLevelBranch;

    public List<ItemToCleanType> cleanedItemTypesInHub;
    public List<string> cleanedItemNamesInHub;
    public List<BonusSave> bonusSaves;
    public List<GaragePackType> availableGaragePacks, beatenGaragePacks;

    public List<bool> openedTools;

    public float exp;
    public bool isFirstTutorialFinished, isCoinInHomeTaken, isNewRoomOpened, toggleToClean, doIncreaseLevel, settingZenMode;

    public int countOfBeatenLevels;
    public List<int> playedCds;

    // stats
    public int countOfCollectedCoins, countOfCollectedFreshCash, countOfSpentFreshCash;
    
    /// <summary>
    /// Resets the slot to a new game: currency, exp and stats go to zero, lists become fresh or
    /// default, and every flag is false except isExistSaving. It leaves cleanedItemTypesInHub and
    /// currentLevelBranch unchanged.
    /// </summary>
    public void NewSaveDataInit()
    {
        isExistSaving = true;

        freshCash = 0;
        coins = 0;
        exp = 0;
        
        countOfCollectedCoins = 0;
        countOfCollectedFreshCash = 0;
        countOfSpentFreshCash = 0;
        
        upgrades = new List<List<int>>();
        // Builds 20 separate lists instead of one shared list, so changing one upgrade entry
        // leaves the others unchanged.
        for (int i = 0; i < 20; i++)
        {
            List<int> upgrade = new List<int> {0, 0, 0};
            upgrades.Add(upgrade);
        }
        // Nine zero level indexes here and seven tool flags below with only the first set to true;
        // code that indexes these lists must stay within those counts.
        currentLevelIndexes = new List<int> {0, 0, 0, 0, 0, 0, 0, 0, 0};
        playedCds = new List<int>();
        cleanedItemNamesInHub = new List<string>();

        bonusSaves = new List<BonusSave>();
        availableGaragePacks = new List<GaragePackType> {GaragePackType.Bears, GaragePackType.Skeletons};
        beatenGaragePacks = new List<GaragePackType>();
        
        openedTools = new List<bool> {true, false, false, false, false, false, false};

        toggleToClean = false;
        countOfBeatenLevels = 0;
        isFirstTutorialFinished = false;
        isCoinInHomeTaken = false;
        isNewRoomOpened = false;
        doIncreaseLevel = false;
        settingZenMode = false;
    }

    /// <summary>
    /// Repairs a loaded slot and returns which list was missing: 0 when cleanedItemNamesInHub was
    /// null, 1 when only playedCds was null, otherwise 2. The checks run after a possible full
    /// reset, so a slot whose level indexes were null is reinitialized and returns 2.
    /// </summary>
    public int CheckAndFixSavingFile()
    {
        int fixedLineIndex = -1;
        
        // openedLevelIndexes reads currentLevelIndexes, so a null there wipes the whole slot
        // through NewSaveDataInit, coins and upgrades included, before the other checks run.
        if (openedLevelIndexes == null)
        {
            NewSaveDataInit();
        }
        
        if (cleanedItemNamesInHub == null)
        {
            fixedLineIndex = 0;
        }
        else if (playedCds == null)
        {
            fixedLineIndex = 1;
        }
        else
        {
            fixedLineIndex = 2;
        }
        
        if (playedCds == null)
        {
            playedCds = new List<int>();
        }
        
        if (cleanedItemNamesInHub == null) // bug fix for saves before refactoring
        {
            cleanedItemNamesInHub = new List<string>();
            // Each stored enum value is turned into its member name, e.g. an entry Sink becomes
            // the string Sink; the type list itself is left as it is.
            if (cleanedItemTypesInHub != null)
            {
                cleanedItemTypesInHub.ForEach(citi =>
                {
                    cleanedItemNamesInHub.Add(citi.ToString());
                });
            }
        }

        return fixedLineIndex;
    }
}
