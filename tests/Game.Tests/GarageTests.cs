using System.Linq;
using UnityEngine;
using Xunit;

// The garage: its toy packs washed and their reward box, the packs that come after beaten levels; the garage to clean
// up of the base branch with its locked door and its walls.
public class GarageTests
{
    static GarageController Garage => RG.gm.garageController;

    // a save after the tutorial, the map clean, the base branch at its sixth job (the garage's branch is open), the
    // level picked on the map
    static Play ToTheMapsLevel(LevelType levelType, System.Action<SaveSlot> setUp = null)
    {
        // Index 5 puts the base branch at its sixth job.
        var play = HomeRoomTests.Home(s => { s.cleanedItemNamesInHub.Add("MissionMap"); s.openedLevelIndexes[0] = 5; setUp?.Invoke(s); });
        play.Do("key Tab", "frames 10");
        MissionMapTests.Select(play, levelType);
        return play;
    }

    // holds Action and sweeps the aim over the item, row by row, until it is clean
    internal static void Wash(Play play, ItemToClean item, int half = 24, int frames = 4)
    {
        // The item's offset from the camera; adding (192, 108) gives its screen point.
        Vector3 at = item.transform.position - RG.gm.mainSfCamera.transform.position;
        play.Do("down Mouse0");
        // Up to 3 passes over a square from -half to half in steps of 6; half 24 gives 9 by 9 = 81
        // points. It stops once the item is cleaned, and the assert below fails if it is still
        // dirty.
        for (int pass = 0; pass < 3 && !item.isCleaned; pass++)
        {
            for (int y = -half; y <= half && !item.isCleaned; y += 6)
            {
                for (int x = -half; x <= half && !item.isCleaned; x += 6)
                {
                    play.Do("mouse " + (at.x + 192 + x) + " " + (at.y + 108 + y), "frames " + frames);
                }
            }
        }

        play.Do("up Mouse0", "frames 30");
        Assert.True(item.isCleaned);
    }

    [Fact]
    public void TheBearsPackWashedOpensTheBoxWithItsCashAndCollectibleAndTheSkeletonsComeNext()
    {
        var play = ToTheMapsLevel(LevelType.Garage);
        string texts = play.Texts();
        Assert.Contains("LevelName: Garage", texts);
        Assert.Contains("MissionText: Clean the toys from the garage.", texts);
        MissionMapTests.Go(play);
        // Three toys per pack.
        Assert.Contains("MissionText: Cleaned: 0/3 (0%)", play.Texts());

        // up under the door: Action opens it
        play.Do("down W", "frames 50", "up W", "mouse 192 152", "frames 2", "click", "frames 70");
        // The open door is raised 70 above the origin.
        Assert.Equal(new Vector3(0f, 70f, 0f), Garage.door.transform.position);

        ItemToClean[] toys = RG.gm.levelManager.itemsToClean.ToArray();
        Wash(play, toys[0]);
        Wash(play, toys[1]);
        // The reward box appears only after the third toy.
        Assert.False(Garage.boxWithReward.gameObject.activeSelf);
        Wash(play, toys[2]);
        Assert.True(Garage.boxWithReward.gameObject.activeSelf);
        Assert.True(RG.gm.hudManager.clearedSignGarageGo.activeSelf);

        // to the box and Action on it: the cash, the pack's collectible out of the box, the door closed, the next
        // pack's toys
        play.Do("down A", "frames 80", "up A", "down S", "frames 25", "up S", "mouse 92 63", "frames 2", "click", "frames 100");
        texts = play.Texts();
        // The bears' box pays 150 fresh cash.
        Assert.Contains("MoneyText: 150 / 0", texts);
        Assert.Contains("BubbleText: +150", texts);
        BonusMiniController collectible = Garage.GetComponentInChildren<BonusMiniController>();
        Assert.Equal(BonusType.StickerFreshers1, collectible.bonusType);

        Assert.DoesNotContain("Exception", play.Log);
        Assert.False(RG.gm.hudManager.clearedSignGarageGo.activeSelf);
        Assert.Contains("TipsText: New toys have arrived! Wash them clean.", play.Do("frames 30", "texts"));
        Assert.Contains("MissionText: Cleaned: 0/3 (0%)", play.Texts());
        // The door goes back to the origin, closed.
        Assert.Equal(Vector3.zero, Garage.door.transform.position);

        // a pack counts as beaten once its box is opened: the skeletons brought in still wait after a restart
        new Play(folder: play.folder).Do("frames 60");
        Assert.Equal(150, RG.data.css.freshCash);
        // Only the bears are beaten; the skeletons are available but not yet beaten.
        Assert.Equal(new[] { GaragePackType.Bears }, RG.data.css.beatenGaragePacks);
        Assert.Equal(new[] { GaragePackType.Skeletons }, RG.data.css.availableGaragePacks);
    }

    [Fact]
    public void TheLastPacksBoxPaysOnceThenNoNewToysEndTheGarageAndTheMapHasNoOrders()
    {
        // The bears are already beaten, so only the skeletons' toys come.
        var play = ToTheMapsLevel(LevelType.Garage, s => { s.availableGaragePacks.Remove(GaragePackType.Bears); s.beatenGaragePacks.Add(GaragePackType.Bears); });
        MissionMapTests.Go(play);
        play.Do("down W", "frames 50", "up W");
        foreach (ItemToClean toy in RG.gm.levelManager.itemsToClean.ToArray())
        {
            Wash(play, toy);
        }

        // Three clicks on the box still pay only once: 200.
        play.Do("down A", "frames 80", "up A", "down S", "frames 25", "up S", "mouse 92 63", "frames 2", "click", "frames 2", "click", "frames 2", "click", "frames 120");
        string texts = play.Texts();
        Assert.Contains("MoneyText: 200 / 0", texts);
        Assert.Contains("TipsText: No new toys yet. Come back later.", texts);
        Assert.Equal(BonusType.PumpkinCup, Garage.GetComponentInChildren<BonusMiniController>().bonusType);

        play.Do("key Space", "frames 200");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        Assert.Equal(200, RG.data.css.freshCash);
        play.Do("key Tab", "frames 10");
        MissionMapTests.Select(play, LevelType.Garage);
        // With no packs left, the map shows no orders and hides OK.
        Assert.Contains("MissionText: No orders right now. Come back after a few more jobs.", play.Texts());
        Assert.False(RG.gm.missionManager.okButton.gameObject.activeSelf);
    }

    [Fact]
    public void AfterSixBeatenLevelsEverySecondOneBringsAPackFromTheBacklog()
    {
        // only the bears have come: the skeletons wait in the backlog
        var play = ToTheMapsLevel(LevelType.FridgeLevel1, s => { s.availableGaragePacks.Remove(GaragePackType.Skeletons); s.countOfBeatenLevels = 6; });
        MissionMapTests.Go(play);
        DebugTests.Type(play, "fzvbnkoi");
        play.Do("key Return", "frames 60");
        // The seventh beaten level brings no pack.
        Assert.Equal(7, RG.data.css.countOfBeatenLevels);
        Assert.Equal(new[] { GaragePackType.Bears }, RG.data.css.availableGaragePacks);

        // home, and the debug code's Enter starts the branch's next level, beaten with Enter
        play.Do("key Space", "frames 90", "mouse 192 20", "frames 2", "click", "frames 200", "key Return", "frames 150", "key Return", "frames 60");
        Assert.Equal(LevelType.FridgeLevel2, RG.gm.levelManager.currentLevelType);
        Assert.Equal(8, RG.data.css.countOfBeatenLevels);
        // The eighth brings the skeletons from the backlog, leaving it empty.
        Assert.Equal(new[] { GaragePackType.Bears, GaragePackType.Skeletons }, RG.data.css.availableGaragePacks);
        Assert.Empty(Garage.garagePacksInBackLog);
    }

    [Fact]
    public void TheGarageToCleanUpsDoorOpensOnceItsDirtIsWashedAndItsWallsHideAsThePlayerGoesIn()
    {
        var play = ToTheMapsLevel(LevelType.GarageClean);
        MissionMapTests.Go(play);
        LevelGarageToCleanController garage = RG.gm.levelManager.GetComponentInChildren<LevelGarageToCleanController>();
        ItemToClean[] items = RG.gm.levelManager.itemsToClean.ToArray();

        // under the dirty door (camera at y -30): Action does not open it
        play.Do("down W", "frames 30", "up W", "mouse 192 118", "frames 2", "click", "frames 70");
        Assert.Equal(Vector3.zero, garage.door.transform.position);

        // Half 32 with steps of 6 gives 11 by 11 = 121 points, at 6 frames each.
        Wash(play, items[0], 32, 6);
        play.Do("mouse 192 118", "frames 2", "click", "frames 70");
        Assert.Equal(new Vector3(0f, 70f, 0f), garage.door.transform.position);
        // The washed door item hides once the door opens.
        Assert.False(items[0].gameObject.activeSelf);
        Assert.True(garage.wallObjects.activeSelf);
        // The inner item stays locked until the player goes in.
        Assert.True(items[1].shaderBuffer.isLocked);

        // W held 60 frames walks in: the walls hide and the inner item unlocks.
        play.Do("down W", "frames 60", "up W", "frames 2");
        Assert.False(garage.wallObjects.activeSelf);
        Assert.False(items[1].shaderBuffer.isLocked);
    }
}
