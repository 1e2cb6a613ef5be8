using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The demo and event builds: the demo's cut level list, the event build's map, QR item, language button, demo end
// and its saves left unwritten.
public class BuildTypeTests
{
    static readonly LevelType[] demoLevels =
    {
        LevelType.FridgeLevel1, LevelType.FridgeLevel2, LevelType.FridgeFreezer, LevelType.GarageClean, LevelType.FridgeDoorBottom,
        LevelType.Coffee, LevelType.FridgeLevel3ForFly, LevelType.KitchenSink, LevelType.DemoWishlist
    };

    // holds Action while the aim sweeps the 64 x 64 item centred on screen (x, y) row by row, each spot for the given
    // frames, until it is clean
    static void Wash(Play play, ItemToClean item, int x, int y, int frames)
    {
        play.Do("down Mouse0");
        for (int pass = 0; pass < 3 && !item.isCleaned; pass++)
        {
            for (int sy = y - 30; sy <= y + 30 && !item.isCleaned; sy += 6)
            {
                for (int sx = x - 30; sx <= x + 30 && !item.isCleaned; sx += 6)
                {
                    play.Do("mouse " + sx + " " + sy, "frames " + frames);
                }
            }
        }

        play.Do("up Mouse0", "frames 60");
        Assert.True(item.isCleaned);
    }

    [Fact]
    public void DemoBuildFailsTheLicenceCheckAndHasTheDemosLevels()
    {
        var play = new Play(GameManager.GameBuildType.Demo);
        play.Do("frames 120");

        Assert.Contains("SteamManager.Initialized = False", play.Log);
        string texts = play.Texts();
        Assert.Contains("Version: demo 1.0.0", texts);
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
        Assert.Contains("Label: Credits", texts);
        Assert.DoesNotContain("Label: Exit", texts);

        // the demo's levels up to its last beaten
        RG.data.css.isFirstTutorialFinished = true;
        RG.data.css.cleanedItemNamesInHub.Add("MissionMap");
        RG.data.css.openedLevelIndexes[0] = 8;
        play.Do("mouse 192 118", "frames 2", "click", "frames 200", "key Tab", "frames 10");
        var points = RG.gm.missionManager.GetComponentsInChildren<MissionPointController>();
        Assert.Equal(demoLevels, points.Where(p => p.levelBranch == 0).Select(p => RG.gm.levelTypes.levelOrderBase[p.levelIndex]));

        Vector2 point = RG.gm.levelTypes.levels.Find(l => l.levelType == LevelType.DemoWishlist).missionPoint;
        play.Do("mouse " + (point.x + 189) + " " + (point.y + 108), "frames 2", "click", "frames 5", "mouse 345 20", "frames 2", "click", "frames 150");
        Assert.Equal(LevelType.DemoWishlist, RG.gm.levelManager.currentLevelType);
        // the QR code (64 x 64) at (83, -34), right of the player
        play.Do("mouse 275 74", "frames 2");
        Assert.Contains("ItemName: Wishlist!", play.Texts());

        // the level menu's language button (the sixth, y -60) flips English and Japanese
        play.Do("key Escape", "frames 5", "mouse 192 48", "frames 2", "click", "frames 10");
        Assert.Equal(Language.Japanese, RG.data.settingsLanguage);
        Assert.Contains("Language has been changed to Japanese (ja)", play.Log);
        play.Do("click", "frames 10", "key Escape", "frames 10");
        Assert.Equal(Language.English, RG.data.settingsLanguage);

        play.Do("down D", "frames 45", "up D");
        Wash(play, RG.gm.levelManager.itemsToClean[1], 275, 74, 24);
        play.Do("down A", "frames 45", "up A", "down W", "frames 30", "up W");
        Wash(play, RG.gm.levelManager.itemsToClean[0], 192, 128, 12);
        play.Do("frames 120");
        texts = play.Texts();
        Assert.Contains("Header: Job done!", texts);
        Assert.Contains("DemoEnd: Thanks for playing the demo!", texts);

        Assert.Contains("skip saving: level is beaten", play.Log);
        Assert.Empty(Directory.GetFileSystemEntries(play.folder));
    }
}
