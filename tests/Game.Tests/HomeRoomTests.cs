/*
 * Helpers that other test classes reuse. Home builds a save in a throwaway session when no folder
 * is given, then loads it in a new session and clicks through to the home room. Rub holds Action
 * and sweeps the cursor over a screen rectangle until the item reports clean. The tests use both
 * helpers to check the room's cleaning, menu, decor-room door and shop sign, and call Home a
 * second time with the same folder to act as a restart.
 */
using System;
using UnityEngine;
using Xunit;

// The home room after the tutorial: rubbing its items clean, its menu, the decor room's door, the shop sign.
public class HomeRoomTests
{
    // the map (64 x 64) hangs at (-128, 8): screen x 32 to 96, y 84 to 148, as the camera stays at the origin
    const string OnTheMap = "mouse 64 116";
    // the decor room's door is hovered over x 173 to 211, y -15 to 13
    const string OnTheDoor = "mouse 375 107";

    static HomeRoomManager Room => RG.gm.homeRoomManager;
    static ItemToClean Map => Room.itemsToClean.Find(i => i.itemToCleanData.uniqueName == "MissionMap");

    // a save after the tutorial, set up as given, continued into the home room
    public static Play Home(Action<SaveSlot> setUp = null, string folder = null)
    {
        // With a folder given, the existing save is loaded as it is and setUp is ignored; this is
        // how a test simulates a restart.
        if (folder == null)
        {
            var first = new Play();
            first.Do("frames 60");
            // setUp runs after the tutorial flag is set, so it could still change that flag; Save
            // must come last or the next session loads none of it.
            RG.data.css.isFirstTutorialFinished = true;
            setUp?.Invoke(RG.data.css);
            RG.data.Save("test");
            folder = first.folder;
        }

        // The new session reads the saved slot from the folder. The click at 192 118 and the
        // frames after it must reach the home room, or the assert below fails.
        var play = new Play(folder: folder);
        play.Do("frames 120", "mouse 192 118", "frames 2", "click", "frames 200");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        return play;
    }

    /// <summary>
    /// The map spans screen x 32 to 96 and y 84 to 148. Rubbing x 36 to 92 in steps of 4 gives 15
    /// columns, and y 90 to 142 in steps of 8 gives 7 rows, so one pass is 105 moves.
    /// </summary>
    public static void RubTheMap(Play play) => Rub(play, Map, OnTheMap, 36, 92, 90, 142, 8);

    // holds Action on the item and rubs the cursor across it (screen x left to right, y bottom to top), row by row,
    // until it is clean
    public static void Rub(Play play, ItemToClean item, string onTheItem, int left, int right, int bottom, int top, int rowStep)
    {
        play.Do(onTheItem, "frames 2", "down Mouse0");
        // Every loop stops as soon as the item is clean. After at most three passes the assert
        // below fails if the item is still dirty.
        for (int pass = 0; pass < 3 && !item.isCleaned; pass++)
        {
            for (int y = bottom; y <= top && !item.isCleaned; y += rowStep)
            {
                for (int x = left; x <= right && !item.isCleaned; x += 4)
                {
                    // Each move takes one frame, because cleaning happens only while the cursor
                    // moves.
                    play.Do("mouse " + x + " " + y, "frames 1");
                }
            }
        }

        play.Do("up Mouse0", "frames 2");
        Assert.True(item.isCleaned);
    }

    [Fact]
    public void RubbingWashesTheMapOnlyWhileTheCursorMovesAndItStaysCleanAfterARestart()
    {
        var play = Home();
        Assert.Contains("Welcome to your new home!", play.Texts());
        play.Do("frames 400");
        Assert.Contains("Clean the map on the wall to see your jobs.", play.Texts());

        float full = Map.shaderBuffer.GetFullAlpha();
        // Holding still on the map for 30 frames must leave its dirt alpha exactly unchanged.
        play.Do(OnTheMap, "frames 2", "down Mouse0", "frames 30");
        Assert.Equal(RoomStatusType.RoomWashing, Room.currentRoomStatusType);
        Assert.Equal(full, Map.shaderBuffer.GetFullAlpha());
        Assert.Contains("ItemName: Map", play.Texts());

        float bar = RG.gm.hudManager.dirtyToCleanLineSr.transform.localScale.x;
        // x 40 to 88 gives 13 moves along one row. This lowers the dirt and the HUD bar without
        // finishing the map.
        for (int x = 40; x < 90; x += 4)
        {
            play.Do("mouse " + x + " 116", "frames 1");
        }

        Assert.True(Map.shaderBuffer.GetFullAlpha() < full);
        Assert.True(RG.gm.hudManager.dirtyToCleanLineSr.transform.localScale.x < bar);
        play.Do("up Mouse0", "frames 1");
        Assert.Equal(RoomStatusType.None, Room.currentRoomStatusType);

        RubTheMap(play);
        Assert.Contains("MissionMap", RG.data.css.cleanedItemNamesInHub);
        Assert.DoesNotContain("Clean the map", play.Texts());

        Home(folder: play.folder);
        Assert.True(Map.isCleaned);
        Assert.False(Room.itemsToClean.Find(i => i.itemToCleanData.uniqueName == "ClosetMain").isCleaned);
    }

    [Fact]
    public void TheHomeMenuResumesOpensTheSettingsAndGoesToTheMainMenu()
    {
        var play = Home();
        play.Do("key Escape", "frames 5");
        string texts = play.Texts();
        foreach (string button in new[] { "Label: Resume", "Label: Settings", "Label: Main menu" })
        {
            Assert.Contains(button, texts);
        }

        play.Do("mouse 192 128", "frames 2", "click", "frames 5");
        Assert.Contains("Label: Hold to clean", play.Texts());
        play.Do("rclick", "frames 5", "mouse 192 148", "frames 2", "click", "frames 5");
        Assert.False(Room.isHomeRoomMenuOpened);

        play.Do("key Escape", "frames 5", "mouse 192 108", "frames 2", "click", "frames 200");
        Assert.Equal(GameManager.GameScene.MainMenu, RG.gm.currentGameScene);
        Assert.Contains("Label: Continue", play.Texts());
    }

    [Fact]
    public void TheDecorRoomStaysLockedUntilSevenBeatenLevelsThenUnlocksAndSlidesOpen()
    {
        // With six beaten levels the lock keeps sprite 0 and clicking does not open the room;
        // seven switch it to sprite 1.
        Home(s => { s.openedLevelIndexes[0] = 1; s.countOfBeatenLevels = 6; }).Do(OnTheDoor, "frames 2", "click", "frames 60");
        Assert.Equal(Room.lockSprites[0], Room.lockSrs[0].sprite);
        Assert.False(RG.data.css.isNewRoomOpened);

        var play = Home(s => { s.openedLevelIndexes[0] = 1; s.countOfBeatenLevels = 7; });
        Assert.Equal(Room.lockSprites[1], Room.lockSrs[0].sprite);
        play.Do(OnTheDoor, "frames 2", "click", "frames 60");
        Assert.True(RG.data.css.isNewRoomOpened);
        Assert.Null(Room.lockSrs[0].sprite);

        play.Do("click", "frames 70");
        // Once open, the second click slides the whole room to x -240 to show the decor room.
        Assert.Equal(new Vector3(-240f, 0f), Room.transform.position);
        // in the decor room the door is at x -191 to -153
        play.Do("mouse 20 107", "frames 2", "click", "frames 70");
        Assert.Equal(Vector3.zero, Room.transform.position);
    }

    [Fact]
    public void TheShopSignAppearsOnceTheSecondLevelIsBeaten()
    {
        Home(s => s.openedLevelIndexes[0] = 1).Do("frames 120");
        Assert.False(Room.shopSignSr.enabled);

        var play = Home(s => s.openedLevelIndexes[0] = 2);
        play.Do("frames 80");
        Assert.True(Room.shopSignSr.enabled);
        Assert.True(Room.exclamationSign.activeSelf);
    }
}
