/*
 * Saves through RG.data, then starts a new Play on the same folder to check what the next start
 * reads back. The cases are a plain save, a main file overwritten with text so the backup loads,
 * both files overwritten so a new game starts, and a demo save loaded by the full game. The log
 * messages and menu labels show which path the load took.
 */
using System.IO;
using Xunit;

public class SaveFileTests
{
    // a save with the tutorial done and 37 coins, saved twice: the first one is kept as savedData.bak
    static Play SavedTwice()
    {
        var play = new Play();
        play.Do("frames 60");
        RG.data.css.isFirstTutorialFinished = true;
        RG.data.css.coins = 37;
        RG.data.Save("test");
        RG.data.Save("test again");
        Assert.True(File.Exists(play.folder + "savedData.bak"));
        return play;
    }

    [Fact]
    public void SaveFileWrittenWithBinaryFormatterReadsBackOnTheNextStart()
    {
        var play = new Play();
        play.Do("frames 60");
        RG.data.css.coins = 37;
        RG.data.Save("test");
        Assert.True(File.Exists(play.folder + "savedData"));

        // The new Play reads from the same folder, so the 37 coins can only come from the file.
        new Play(folder: play.folder).Do("frames 60");
        Assert.Equal(37, RG.data.css.coins);
    }

    [Fact]
    public void DamagedMainFileFallsBackToTheBackup()
    {
        var play = SavedTwice();
        // Any text that is not a valid save serves as a damaged main file.
        File.WriteAllText(play.folder + "savedData", "garbage");

        var next = new Play(folder: play.folder);
        next.Do("frames 120");
        Assert.Contains("Main save file is corrupted. Trying loading backup...", next.Log);
        Assert.Contains("Label: Continue", next.Texts());
        Assert.Equal(37, RG.data.css.coins);
    }

    [Fact]
    public void BothFilesDamagedStartANewGame()
    {
        var play = SavedTwice();
        File.WriteAllText(play.folder + "savedData", "garbage");
        File.WriteAllText(play.folder + "savedData.bak", "garbage");

        var next = new Play(folder: play.folder);
        next.Do("frames 120");
        Assert.Contains("Can't load main save and backup. Creating new save data.", next.Log);
        Assert.Contains("Label: New game", next.Texts());
        Assert.Equal(0, RG.data.css.coins);
    }

    [Fact]
    public void ADemoSaveLoadedByTheFullGameIsCutBackToTheFourthLevel()
    {
        var play = new Play();
        play.Do("frames 60");
        // A demo save with branch 0 progress 6 comes back with progress 3 and the demo flag
        // cleared.
        RG.data.saveData.isDemo = true;
        RG.data.css.openedLevelIndexes[0] = 6;
        RG.data.Save("a demo save");

        new Play(folder: play.folder).Do("frames 60");
        Assert.Equal(3, RG.data.css.openedLevelIndexes[0]);
        Assert.False(RG.data.saveData.isDemo);
    }
}
