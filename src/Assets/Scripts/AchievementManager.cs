/*
 * Unlocks Steam achievements by reading saved progress from RG.data.css and live game state from
 * RG.gm and GameManager, then comparing it with fixed thresholds. Each Check method tests one
 * group and passes every met goal to SetAchievementToServices, which sets it on Steam only if it
 * is not already set. Each Check method returns how many achievements were newly set.
 * CheckAllAchievements runs every group with isCheckingAll true, so the per-achievement StoreStats
 * is skipped and one StoreStats call at the end covers the whole batch. Non-Steam builds and an
 * uninitialised SteamManager make every path return without touching Steam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using UnityEngine.PlayerLoop;

public class AchievementManager
{
    public void CheckAllAchievements()
    {
        if (RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.Steam || !SteamManager.Initialized)
            return;

        SteamUserStats.RequestCurrentStats();

        // Sum of newly set achievements across all groups; StoreStats runs only when it is above
        // zero, so a pass that changes nothing sends nothing to Steam.
        var count = 0;
        count += CheckGarageAchievements(true);
        count += CheckLevelAchievements(true);
        count += CheckGachaAchievements(true);
        count += CheckToolAchievements(true);
        count += CheckBonusAchievements(true);
        count += CheckVhsAchievements(true);
        count += CheckMoneyAchievements(true);

        if (RG.data.css.isNewRoomOpened)
        {
            count++;
            SetAchievementToServices(AchievementTypes.AchievementType.UNLOCK_DECOR_ROOM, true);
        }

        if(count > 0)
            SteamUserStats.StoreStats();
    }
    
    //Done. COLLECT_100_COINS, COLLECT_5000_FRESHCASH, SPEND_1000_FRESHCASH
    public int CheckMoneyAchievements(bool isCheckingAll = false)
    {
        // Counts newly set achievements, 0 to 3 here; the thresholds are inclusive, so exactly 100
        // coins already qualifies.
        int count = 0;
        //Collect 100 coins
        if (RG.data.css.countOfCollectedCoins >= 100)
            count += SetAchievementToServices(AchievementTypes.AchievementType.COLLECT_100_COINS, isCheckingAll);

        //Collect 5000 freshCash
        if (RG.data.css.countOfCollectedFreshCash >= 5000f)
            count += SetAchievementToServices(AchievementTypes.AchievementType.COLLECT_5000_FRESHCASH, isCheckingAll);

        //Spend 1000 freshCash
        if (RG.data.css.countOfSpentFreshCash >= 1000f)
            count += SetAchievementToServices(AchievementTypes.AchievementType.SPEND_1000_FRESHCASH, isCheckingAll);
        return count;
    }
    //Done. OPEN_ALL_BOXES
    public int CheckGarageAchievements(bool isCheckingAll = false)
    {
        int count = 0;
        // Gotta open'em all!
        Debug.Log("Garage achievements: " + RG.data.css.availableGaragePacks.Count + " / " + RG.gm.garageController.garagePacksInBackLog.Count);
        // Qualifies only when both the saved available packs and the controller's backlog are
        // empty, so a pack still waiting in either list blocks it.
        if (RG.data.css.availableGaragePacks.Count == 0 && RG.gm.garageController.garagePacksInBackLog.Count == 0)
            count += SetAchievementToServices(AchievementTypes.AchievementType.OPEN_ALL_BOXES, isCheckingAll);
        return count;
    }
    //Done. ENTER_HOUSE
    public int CheckLevelAchievements(bool isCheckingAll = false)
    {
        int count = 0;
        //Enter the house
        if (RG.data.css.isFirstTutorialFinished || RG.data.css.openedLevelIndexes[0] > 0)
            count += SetAchievementToServices(AchievementTypes.AchievementType.ENTER_HOUSE, isCheckingAll);
        return count;
    }
    //Done. FIND_ALL_COLLECTIBLES, FIND_ALL_STICKERS, FIND_ALL_TOYS
    public int CheckBonusAchievements(bool isCheckingAll = false)
    {
        int count = 0;
        //All bonuses
        var bonusTypes = Enum.GetValues(typeof(BonusType)).Cast<BonusType>().ToList();
        bonusTypes.Remove(BonusType.Coin1);
        bonusTypes.Remove(BonusType.Coin2);
        bonusTypes.Remove(BonusType.Coin5);
        bonusTypes.Remove(BonusType.StickerIndicatorKing);
        bonusTypes.Remove(BonusType.StickerFreshers1);
        bonusTypes.Remove(BonusType.PumpkinCup);
        bonusTypes.Remove(BonusType.CdDisc3WOH);
        bonusTypes.Remove(BonusType.CdDiscOtherCdR);
        bonusTypes.Remove(BonusType.EjectIcon);


        //My bonuses
        var myBonuses = new List<BonusType>();
        // Saves can hold the same bonus type more than once, so Distinct below makes the
        // comparison count types, not pickups.
        RG.data.css.bonusSaves.ForEach(bonus => myBonuses.Add(bonus.bonusType));
        myBonuses = myBonuses.Distinct().ToList();
        myBonuses.Remove(BonusType.StickerIndicatorKing);
        myBonuses.Remove(BonusType.StickerFreshers1);
        myBonuses.Remove(BonusType.PumpkinCup);
        myBonuses.Remove(BonusType.CdDisc3WOH);
        myBonuses.Remove(BonusType.CdDiscOtherCdR);
        myBonuses.Remove(BonusType.EjectIcon);

        Debug.Log("FIND_ALL_COLLECTIBLES achievements: " + myBonuses.Count + " / " + bonusTypes.Count);
        // The comparison is by count, not by matching types, so it passes once the player owns at
        // least as many distinct types as remain in the full list.
        if (myBonuses.Count >= bonusTypes.Count)
            count += SetAchievementToServices(AchievementTypes.AchievementType.FIND_ALL_COLLECTIBLES, isCheckingAll);

        // Category comes from the bonus model with the same type; a type with no model yields null
        // through ?. and is left out of both the sticker and the toy lists.
        var myStickers = myBonuses.Where(b => GameManager.bts.bonusModels.Find(m => m.bonusType == b)?.bonusCategory == BonusCategory.Sticker).ToList();
        var allStickers = bonusTypes.Where(b => GameManager.bts.bonusModels.Find(m => m.bonusType == b)?.bonusCategory == BonusCategory.Sticker).ToList();
        Debug.Log("FIND_ALL_STICKERS achievements: " + myStickers.Count + " / " + allStickers.Count);
        // If no type in the full list is a sticker, both counts are 0 and the comparison passes.
        if (myStickers.Count >= allStickers.Count)
            count += SetAchievementToServices(AchievementTypes.AchievementType.FIND_ALL_STICKERS, isCheckingAll);

        var myToys = myBonuses.Where(b => GameManager.bts.bonusModels.Find(m => m.bonusType == b)?.bonusCategory == BonusCategory.Toy).ToList();
        var allToys = bonusTypes.Where(b => GameManager.bts.bonusModels.Find(m => m.bonusType == b)?.bonusCategory == BonusCategory.Toy).ToList();

        Debug.Log("FIND_ALL_TOYS achievements: " + myToys.Count + " / " + allToys.Count);
        if (myToys.Count >= allToys.Count)
            count += SetAchievementToServices(AchievementTypes.AchievementType.FIND_ALL_TOYS, isCheckingAll);
        
        return count;
    }
    //Done. FIND_ALL_CASSETTES
    public int CheckVhsAchievements(bool isCheckingAll = false)
    {
        int count = 0;
        //All vhs
        var bonusTypes = Enum.GetValues(typeof(BonusType)).Cast<BonusType>().ToList().Where(b => b.ToString().StartsWith("Vhs")).ToList();
        //My vhs
        var myVhsBonuses = new List<BonusType>();
        RG.data.css.bonusSaves.ForEach(bonus => { if (bonus.bonusType.ToString().StartsWith("Vhs")) myVhsBonuses.Add(bonus.bonusType); });
        myVhsBonuses = myVhsBonuses.Distinct().ToList();

        Debug.Log("FIND_ALL_CASSETTES achievements: " + myVhsBonuses.Count + " / " + bonusTypes.Count);
        // For example, 6 Vhs types in the enum and 6 distinct Vhs types in the saves unlock it; a
        // duplicate save of one cassette does not raise the count.
        if (myVhsBonuses.Count >= bonusTypes.Count)
            count += SetAchievementToServices(AchievementTypes.AchievementType.FIND_ALL_CASSETTES, isCheckingAll);
        return count;
    }
    //Done. GACHAPON_25
    public int CheckGachaAchievements(bool isCheckingAll = false)
    {
        int count = 0;
        //Gachapon
        Debug.Log("Gacha achievements: " + GameManager.bts.randomGachaBonuses.Count + " / " + GameManager.bm.randomGachaBonusesLeft.Count);
        // Pulls made equal the gacha pool size minus what is left, e.g. 40 in the pool with 12
        // left gives 28, which meets the 25 needed.
        if (GameManager.bts.randomGachaBonuses.Count - GameManager.bm.randomGachaBonusesLeft.Count >= 25)
            count += SetAchievementToServices(AchievementTypes.AchievementType.GACHAPON_25, isCheckingAll);
        return count;
    }
    //Done. UPGRADE_ONE_TOOL, UPGRADE_ALL_TOOLS, BUY_ONE_TOOL, BUY_ALL_TOOLS
    public int CheckToolAchievements(bool isCheckingAll = false)
    {
        int count = 0;
        //Upgrade 1 tool
        var isUpgraded = false;
        var countOfFullUpgrades = 0;
        // Each upgrade entry is read as three levels; a tool counts as fully upgraded only when
        // all three are above 4, so {5,5,5} counts and {5,4,5} does not.
        RG.data.css.upgrades.ForEach(upgrade =>
        {
            if (upgrade[0] > 4 && upgrade[1] > 4 && upgrade[2] > 4)
            {
                isUpgraded = true;
                countOfFullUpgrades++;
            }
        });

        if (isUpgraded)
            count += SetAchievementToServices(AchievementTypes.AchievementType.UPGRADE_ONE_TOOL, isCheckingAll);

        //Upgrade 3 tools
        if (countOfFullUpgrades >= 3)
            count += SetAchievementToServices(AchievementTypes.AchievementType.UPGRADE_ALL_TOOLS, isCheckingAll);

        //Opened tools
        var countOfOpened = 0;
        for (int i = 0; i < RG.data.css.openedTools.Count; i++)
            if (RG.data.css.openedTools[i])
                countOfOpened++;

        // The count of opened tools must be greater than one for this achievement.
        if (countOfOpened > 1)
            count += SetAchievementToServices(AchievementTypes.AchievementType.BUY_ONE_TOOL, isCheckingAll);

        // Opened count equal to the list length means every entry is true; an empty list also
        // passes, since 0 >= 0.
        if (countOfOpened >= RG.data.css.openedTools.Count)
            count += SetAchievementToServices(AchievementTypes.AchievementType.BUY_ALL_TOOLS, isCheckingAll);
        return count;
    }
    
    /// <summary>
    /// Returns 1 only when the achievement was not set before this call and is set now; it returns
    /// 0 when already achieved or outside a Steam build.
    /// </summary>
    public int SetAchievementToServices(AchievementTypes.AchievementType achievementType, bool isCheckingAll = false)
    {
        if (RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.Steam || !SteamManager.Initialized)
            return 0;

        bool isAchieved;
        // Steam achievements are keyed by the enum member's name, so renaming a member changes
        // which Steam achievement it targets.
        SteamUserStats.GetAchievement(achievementType.ToString(), out isAchieved);

        if (!isAchieved)
        {
            Debug.Log("Achievement unlocked! " + achievementType.ToString());
            SteamUserStats.SetAchievement(achievementType.ToString());

            // Single checks push to Steam at once; batch checks leave StoreStats to
            // CheckAllAchievements so it runs once.
            if (!isCheckingAll)
                SteamUserStats.StoreStats();

            return 1;
        }

        return 0;
    }

}
