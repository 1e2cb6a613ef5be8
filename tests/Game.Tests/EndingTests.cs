using UnityEngine;
using Xunit;

// The ending: after the last level of the story's branches, the stats popup's OK plays it, then the home room.
public class EndingTests
{
    // a save with every level of the branches beaten but the flame branch's last (the garbage zone), all tools owned
    static Play HomeBeforeTheLastLevel(System.Action<SaveSlot> setUp) => HomeRoomTests.Home(s =>
    {
        s.cleanedItemNamesInHub.Add("MissionMap");
        var orders = RG.gm.levelTypes.GetAllLevelTypes();
        for (int b = 0; b < orders.Count; b++)
        {
            // A branch's level count as its index marks every one of its levels beaten.
            s.openedLevelIndexes[b] = orders[b].Count;
        }

        // Branch 4 stops one short, leaving only its last level, the garbage zone.
        s.openedLevelIndexes[4] = orders[4].Count - 1;
        for (int t = 0; t < s.openedTools.Count; t++)
        {
            s.openedTools[t] = true;
        }

        // Runs last, so a test can override the indexes set above.
        setUp(s);
    });

    // picks the garbage zone on the map, washes its item (64 x 64 at (0, 20)) and presses OK on the stats popup
    static void BeatTheGarbageZone(Play play)
    {
        play.Do("key Tab", "frames 10");
        MissionMapTests.StartLevel(play, LevelType.GarbageZone);
        ItemToClean item = RG.gm.levelManager.itemsToClean[0];
        // W held 30 frames walks up to the item before Action goes down.
        play.Do("down W", "frames 30", "up W", "down Mouse0");
        // Rows 98 to 158 and columns 162 to 222 in steps of 6 give 11 by 11 points inside the
        // item's screen square (160 to 224 by 96 to 160). At 12 frames each that is 1452 frames at
        // most.
        for (int y = 98; y <= 158 && !item.isCleaned; y += 6)
        {
            for (int x = 162; x <= 222 && !item.isCleaned; x += 6)
            {
                play.Do("mouse " + x + " " + y, "frames 12");
            }
        }

        // Space ends the level; after 90 frames the stats popup names it.
        play.Do("up Mouse0", "frames 60", "key Space", "frames 90");
        Assert.Contains("Header: Level 5c Garbage Zone", play.Texts());
        // Screen (192, 20) is world (0, -88), the popup's OK.
        play.Do("mouse 192 20", "frames 2", "click", "frames 200");
    }

    [Fact]
    public void TheLastLevelPlaysTheEndingWithItsCreditsThenTheHomeRoom()
    {
        // the garage's branch does not count
        var play = HomeBeforeTheLastLevel(s => s.openedLevelIndexes[2] = 0);
        BeatTheGarbageZone(play);
        Assert.Contains("run cutscene: Ending", play.Log);
        Assert.Equal(GameManager.GameScene.CutScenes, RG.gm.currentGameScene);

        // the credits scroll up from below the screen in the last segment (after 3 + 4 seconds)
        play.Do("frames 420");
        // 420 frames are the 3 + 4 seconds at 60 frames a second, so the credits are still below
        // the screen.
        Assert.DoesNotContain("Thank you for playing", play.Texts());
        play.Do("frames 600");
        Assert.Contains("EndingText: Moldwasher", play.Texts());
        play.Do("frames 900");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        Assert.DoesNotContain("Exception", play.Log);
    }

    [Fact]
    public void ALevelBeatenWithAnotherBranchUnfinishedGoesStraightHome()
    {
        // One level of branch 3 left unbeaten keeps the garbage zone from being the last level, so
        // no cutscene runs.
        var play = HomeBeforeTheLastLevel(s => s.openedLevelIndexes[3] -= 1);
        BeatTheGarbageZone(play);
        Assert.DoesNotContain("run cutscene", play.Log);
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
    }
}
