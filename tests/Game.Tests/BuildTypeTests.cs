/*
 * Runs the game as the Demo and OfflineEvent builds and checks what differs: version text, menu
 * labels, level orders and, for the event build, a full play through the demo's last level. The
 * event test sets the save by hand, opens the map and plays DemoWishlist to its end. It then
 * confirms the save folder stays empty.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The demo and event builds: the demo's cut level list, the event build's map, QR item, language button, demo end
// and its saves left unwritten.
public class BuildTypeTests
{
    /// <summary>
    /// Order matters: Assert.Equal compares these nine entries position by position, against the
    /// branch order and against the map.
    /// </summary>
    static readonly LevelType[] demoLevels =
    {
        LevelType.FridgeLevel1, LevelType.FridgeLevel2, LevelType.FridgeFreezer, LevelType.GarageClean, LevelType.FridgeDoorBottom,
        LevelType.Coffee, LevelType.FridgeLevel3ForFly, LevelType.KitchenSink, LevelType.DemoWishlist
    };

    [Fact]
    public void DemoBuildFailsTheLicenceCheckAndHasTheDemosLevels()
    {
        var play = new Play(GameManager.GameBuildType.Demo);
        play.Do("frames 120");

        // The demo build's Steam initialisation fails, as the log line shows.
        Assert.Contains("SteamManager.Initialized = False", play.Log);
        string texts = play.Texts();
        Assert.Contains("Version: demo 1.0.0", texts);
        // No text starting with Label: appears on the demo's screen at all.
        Assert.DoesNotContain("Label:", texts);
        Assert.Equal(demoLevels, RG.gm.levelTypes.levelOrderBase);
        Assert.Equal(new[] { LevelType.Shelfs, LevelType.MicrowaveRoof, LevelType.MicrowaveTable }, RG.gm.levelTypes.levelOrderLeafBlower);
    }

    [Fact]
    public void EventBuildPlaysTheDemosLevelsToItsQrCodeAndWritesNoSave()
    {
        var play = new Play(GameManager.GameBuildType.OfflineEvent);
        play.Do("frames 120");
        string texts = play.Texts();
        Assert.Contains("Version: event build 1.0.0", texts);
        // The event build's menu shows Credits but no Exit.
        Assert.Contains("Label: Credits", texts);
        Assert.DoesNotContain("Label: Exit", texts);

        // the demo's levels up to its last beaten
        RG.data.css.isFirstTutorialFinished = true;
        RG.data.css.cleanedItemNamesInHub.Add("MissionMap");
        // Index 8 is the ninth demo level, DemoWishlist. The click at 192 118 then continues into
        // the home room.
        RG.data.css.openedLevelIndexes[0] = 8;
        play.Do("mouse 192 118", "frames 2", "click", "frames 200", "key Tab", "frames 10");
        var points = RG.gm.missionManager.GetComponentsInChildren<MissionPointController>();
        // Only branch 0's map points are kept, and their level indexes must map to the nine demo
        // levels in order.
        Assert.Equal(demoLevels, points.Where(p => p.levelBranch == 0).Select(p => RG.gm.levelTypes.levelOrderBase[p.levelIndex]));

        MissionMapTests.StartLevel(play, LevelType.DemoWishlist);
        // the QR code (64 x 64) at (83, -34), right of the player
        play.Do("mouse 275 74", "frames 2");
        Assert.Contains("ItemName: Wishlist!", play.Texts());

        // the level menu's language button (the sixth, y -60) flips English and Japanese
        play.Do("key Escape", "frames 5", "mouse 192 48", "frames 2", "click", "frames 10");
        Assert.Equal(Language.Japanese, RG.data.settingsLanguage);
        Assert.Contains("Language has been changed to Japanese (ja)", play.Log);
        play.Do("click", "frames 10", "key Escape", "frames 10");
        Assert.Equal(Language.English, RG.data.settingsLanguage);

        // Walks right to item 1 and washes it, then walks left and up to item 0.
        play.Do("down D", "frames 45", "up D");
        GarageTests.Wash(play, RG.gm.levelManager.itemsToClean[1], 30, 24);
        play.Do("frames 30", "down A", "frames 45", "up A", "down W", "frames 30", "up W");
        GarageTests.Wash(play, RG.gm.levelManager.itemsToClean[0], 30, 12);
        play.Do("frames 150");
        texts = play.Texts();
        Assert.Contains("Header: Job done!", texts);
        Assert.Contains("DemoEnd: Thanks for playing the demo!", texts);

        // Beating the level skips saving, and the folder then has no entries at all.
        Assert.Contains("skip saving: level is beaten", play.Log);
        Assert.Empty(Directory.GetFileSystemEntries(play.folder));
    }
}
