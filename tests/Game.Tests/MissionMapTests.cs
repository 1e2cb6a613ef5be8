/*
 * Drives the mission map from the home room. Each test starts from a save with the map already
 * washed, and Tab opens the map. Select points at a level's mission point and clicks it, and Go
 * clicks the go button and waits for the level to load. StartLevel chains the two and checks which
 * level loaded, and other test classes call it to enter levels. Some tests write save fields
 * straight into the loaded data, then press Escape and Tab before checking the map again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The mission map: its branches, a level picked and played from it, the level's menu, and the way back home.
public class MissionMapTests
{
    // the go button (x 131 to 175, y -99 to -77) and the exit (x 150 to 176, y 82 to 104), in screen pixels
    const string OnGo = "mouse 345 20";
    const string OnExit = "mouse 355 201";

    /// <summary>
    /// The map's name is added before the caller's setUp runs, so a setUp can change other fields
    /// of the same save. A null setUp leaves only the map washed.
    /// </summary>
    static Play HomeWithTheMapClean(System.Action<SaveSlot> setUp = null) =>
        HomeRoomTests.Home(s => { s.cleanedItemNamesInHub.Add("MissionMap"); setUp?.Invoke(s); });

    // points at a level's point on the map (the cursor is 3 pixels left of what it selects) and clicks it
    public static void Select(Play play, LevelType levelType)
    {
        Vector2 point = RG.gm.levelTypes.levels.Find(l => l.levelType == levelType).missionPoint;
        // The mission point is shifted by (189, 108), not (192, 108), so a point at (10, 20) gives
        // "mouse 199 128".
        play.Do("mouse " + (point.x + 189) + " " + (point.y + 108), "frames 2", "click", "frames 5");
    }

    /// <summary>
    /// The 150 frames after the click cover the change to the level scene, so StartLevel can check
    /// the level as soon as Go returns.
    /// </summary>
    public static void Go(Play play) => play.Do(OnGo, "frames 2", "click", "frames 150");

    // picks a level on the open map and presses Go: the level starts
    public static void StartLevel(Play play, LevelType levelType)
    {
        // The map must already be open. The assert fails if the level does not start, as it does
        // not for a level whose tool is not owned.
        Select(play, levelType);
        Go(play);
        Assert.Equal(levelType, RG.gm.levelManager.currentLevelType);
    }

    // walks up to the level's item (64 x 64 at (0, 20)) and washes it, Action held, the aim sweeping it row by row
    static void WashTheItem(Play play)
    {
        // The sweep covers screen x 162 to 222 and y 98 to 158 in steps of 6, which is world x -30
        // to 30 and y -10 to 50, inside the 64 x 64 item. That is 11 by 11 aim points with up to
        // 12 frames each, at most 1452 frames, and every loop stops once the item counts as
        // cleaned.
        ItemToClean item = RG.gm.levelManager.itemsToClean[0];
        play.Do("down W", "frames 30", "up W", "down Mouse0");
        for (int y = 98; y <= 158 && !item.isCleaned; y += 6)
        {
            for (int x = 162; x <= 222 && !item.isCleaned; x += 6)
            {
                play.Do("mouse " + x + " " + y);
                for (int i = 0; i < 12 && !item.isCleaned; i++)
                {
                    play.Do("frames 1");
                }
            }
        }

        // Sixty frames after releasing Action pass before the final check.
        play.Do("up Mouse0", "frames 60");
        Assert.True(item.isCleaned);
    }

    [Fact]
    public void TheWashedMapOpensTheFirstLevelAndItsRewardComesHome()
    {
        var play = HomeRoomTests.Home();
        HomeRoomTests.RubTheMap(play);
        play.Do("key Tab", "frames 10");
        Assert.Equal(GameManager.GameScene.MissionMap, RG.gm.currentGameScene);
        Assert.Contains("MissionText: Select a job on the map.", play.Texts());

        Select(play, LevelType.FridgeLevel1);
        string texts = play.Texts();
        Assert.Contains("LevelName: 1 Fridge Shelf", texts);
        Assert.Contains("MissionText: Wash the mold off the fridge shelf.", texts);
        Assert.Contains("a lo-fi stereo", texts);

        play.Do(OnGo, "frames 2", "click", "frames 150");
        Assert.Equal(GameManager.GameScene.LevelGameplayScene, RG.gm.currentGameScene);
        Assert.Contains("MissionText: Cleaned: 0/1 (0%)", play.Texts());
        WashTheItem(play);
        Assert.Contains("GoHomeText: Press Space to go home", play.Texts());

        play.Do("key Space", "frames 90");
        texts = play.Texts();
        Assert.Contains("Header: Level 1 Fridge Shelf", texts);
        Assert.Contains("Cleaned: 1/1 (100%)", texts);
        Assert.Contains("Time: 00:", texts);
        Assert.Contains("CoinsReward: 100 / 1", texts);

        // (192, 20) on screen is world (0, -88), the button that takes the result screen back
        // home; the home room is checked after 200 frames.
        play.Do("mouse 192 20", "frames 2", "click", "frames 200");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        Assert.Contains("MoneyText: 100 / 1", play.Texts());
        Assert.Equal(1, RG.data.css.openedLevelIndexes[0]);
        Assert.Contains(RG.gm.homeRoomManager.itemsToClean, i => i.itemToCleanData.uniqueName == "Stereo");
        Assert.Contains(RG.gm.homeRoomManager.itemsToClean, i => i.itemToCleanData.uniqueName == "TableForStereo");

        // A second Play on the same folder loads the save written on the way home, so the opened
        // level and the 100 coins must be on disk, not only in memory.
        new Play(folder: play.folder).Do("frames 60");
        Assert.Equal(1, RG.data.css.openedLevelIndexes[0]);
        Assert.Equal(100, RG.data.css.freshCash);
    }

    [Fact]
    public void TheBaseBranchsProgressOpensTheOtherBranches()
    {
        var play = HomeWithTheMapClean();
        // progress in the base branch -> branches on the map
        foreach ((int progress, int branches) in new[] { (2, 1), (3, 2), (5, 3), (9, 4), (13, 5), (15, 6), (20, 6) })
        {
            // The field is written straight into the loaded save. For progress p the base branch
            // shows min(p + 1, 20) points: progress 5 gives 6 points over 3 branches, and 20 gives
            // 20 points over 6.
            RG.data.css.openedLevelIndexes[0] = progress;
            play.Do("key Tab", "frames 10");
            var points = RG.gm.missionManager.GetComponentsInChildren<MissionPointController>();
            Assert.Equal(branches, points.Select(p => p.levelBranch).Distinct().Count());
            Assert.Equal(System.Math.Min(progress + 1, 20), points.Count(p => p.levelBranch == 0));
            play.Do("key Escape", "frames 10");
        }
    }

    [Fact]
    public void ALevelWhoseToolIsNotOwnedShowsLockedAndDoesNotStart()
    {
        // Progress 3 opens branch 1, whose single point is Table2; the leaf blower (tool 1) is not
        // owned, so that point shows its lock.
        var play = HomeWithTheMapClean(s => s.openedLevelIndexes[0] = 3);
        play.Do("key Tab", "frames 10");
        MissionPointController table2 = RG.gm.missionManager.GetComponentsInChildren<MissionPointController>().Single(p => p.levelBranch == 1);
        Assert.True(table2.lockGo.activeSelf);

        Select(play, LevelType.Table2);
        Assert.Contains("LevelName: 1a Messy Table", play.Texts());
        Assert.False(RG.gm.missionManager.okButton.gameObject.activeSelf);
        // Neither the click on go nor Tab leaves the map while the go button is hidden.
        play.Do(OnGo, "frames 2", "click", "key Tab", "frames 150");
        Assert.Equal(GameManager.GameScene.MissionMap, RG.gm.currentGameScene);

        // with the leaf blower it starts
        RG.data.css.openedTools[1] = true;
        // Escape and Tab build the map again after the tool is marked owned, and only then is the
        // level started.
        play.Do("key Escape", "frames 10", "key Tab", "frames 10");
        StartLevel(play, LevelType.Table2);
    }

    [Fact]
    public void TheLevelMenuRestartsTheLevelAnewAndAbortsWithoutProgress()
    {
        var play = HomeWithTheMapClean();
        play.Do("key Tab", "frames 10");
        StartLevel(play, LevelType.FridgeLevel1);
        ItemToClean item = RG.gm.levelManager.itemsToClean[0];
        float full = item.shaderBuffer.GetFullAlpha();
        // (192, 118) is world (0, 10), on the item; 60 frames of spraying must take some dirt off.
        play.Do("mouse 192 118", "down Mouse0", "frames 60", "up Mouse0");
        Assert.True(item.shaderBuffer.GetFullAlpha() < full);

        play.Do("key Escape", "frames 5");
        string texts = play.Texts();
        foreach (string button in new[] { "Resume", "Restart", "Abort", "Settings", "Home" })
        {
            Assert.Contains("Label: " + button, texts);
        }

        // the buttons from y 40 down by 20: Resume, Restart, Abort, Settings, Home
        play.Do("mouse 192 128", "frames 2", "click", "frames 150");
        Assert.False(RG.gm.levelManager.isMenuOpened);
        // Restart brings new item objects, so the item is compared by identity and its dirt must
        // be back to the starting full value.
        Assert.NotSame(item, RG.gm.levelManager.itemsToClean[0]);
        Assert.Equal(full, RG.gm.levelManager.itemsToClean[0].shaderBuffer.GetFullAlpha());

        // (192, 108) is menu y 0, the third button, Abort; the checks after it show that neither
        // progress nor cash was kept.
        play.Do("key Escape", "frames 5", "mouse 192 108", "frames 2", "click", "frames 30");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        Assert.Equal(0, RG.data.css.openedLevelIndexes[0]);
        Assert.Equal(0, RG.data.css.freshCash);
    }

    // a save at player level 3 (40000 exp): the first washing in a level gives both level-ups' speed (5.5 each over
    // the walk of 60) and no "Speed up!"
    [Fact]
    public void ASavedPlayerLevelGivesItsSpeedWithoutALevelUp()
    {
        var play = HomeWithTheMapClean(s => s.exp = 40000f);
        play.Do("key Tab", "frames 10");
        StartLevel(play, LevelType.FridgeLevel1);
        // The short walk and 20 frames of washing at world (0, 20) make the first washing happen;
        // the speed is checked only after it.
        play.Do("down W", "frames 30", "up W", "mouse 192 128", "down Mouse0", "frames 20", "up Mouse0");
        Assert.Equal(71f, GameManager.character.moveSpeed);
        string texts = play.Texts();
        Assert.Contains("XpText: L3", texts);
        Assert.DoesNotContain("Speed up!", texts);
    }

    [Fact]
    public void TheMapIsLeftByItsExitByBackAndByEscape()
    {
        var play = HomeWithTheMapClean();
        foreach (string leave in new[] { OnExit + ";frames 2;click", "rclick", "key Escape" })
        {
            play.Do("key Tab", "frames 10");
            Assert.Equal(GameManager.GameScene.MissionMap, RG.gm.currentGameScene);
            // Each way of leaving is split on ';' into separate commands: the exit needs a move, a
            // wait and a click, while right click and Escape are one command each. Tab reopens the
            // map at the start of every round.
            play.Do(leave.Split(';'));
            play.Do("frames 10");
            Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        }
    }
}
