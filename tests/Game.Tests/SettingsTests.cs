using UnityEngine.Localization.Settings;
using Xunit;

// The settings page of the main menu: three columns at screen x 82, 185, 288, rows from y 148 down by 23, Back at
// (192, 48); the language list in two columns at x 142 and 242, rows from y 158 down by 20.
public class SettingsTests
{
    [Fact]
    public void MusicVolumeAndLanguageChosenInTheSettingsAreKeptAfterARestart()
    {
        var play = new Play();
        // The main menu's button at (192, 98) opens the settings page. The Music label found after
        // it confirms this.
        play.Do("frames 120", "mouse 192 98", "frames 2", "click", "frames 10");
        // the music slider held and dragged to 3 of 10
        play.Do("mouse 185 102", "frames 2", "down Mouse0", "frames 1", "mouse 170.6 102", "frames 2", "up Mouse0", "frames 1");
        // The slider's displayed value 3 is stored as a volume of 0.3.
        Assert.Contains("Label: Music\nValue: 3\n", play.Texts());
        // First column, first row: the language entry, which opens the list.
        play.Do("mouse 82 148", "frames 2", "click", "frames 5");
        Assert.Contains("Label: Korean", play.Texts());
        // Second column, second row (158 - 20 = 138): Deutsch. The game switches the locale right
        // away.
        play.Do("mouse 242 138", "frames 2", "click", "frames 10");
        Assert.Equal(Language.Deutsch, RG.data.settingsLanguage);
        Assert.Equal("de", LocalizationSettings.SelectedLocale.Identifier.Code);
        play.Do("mouse 192 48", "frames 2", "click", "frames 5");
        Assert.Contains("Saved: save data after updating the settings", play.Log);
        // Back saves the settings, and the main menu is already in German.
        Assert.Contains("Label: Neues Spiel", play.Texts());

        var next = new Play(folder: play.folder);
        // The settings page is reopened after the restart to read the slider, now labelled in
        // German.
        next.Do("frames 120", "mouse 192 98", "frames 2", "click", "frames 10");
        Assert.Contains("Label: Musik\nValue: 3\n", next.Texts());
        Assert.Equal(0.3f, RG.data.saveData.settings_musicVolume, 0.001f);
        Assert.Equal(Language.Deutsch, RG.data.settingsLanguage);
        Assert.Equal("de", LocalizationSettings.SelectedLocale.Identifier.Code);
    }

    [Fact]
    public void DeleteSaveAsksWithNoPreselectedAndYesEmptiesTheSlot()
    {
        // a save with the tutorial done and some coins
        var play = new Play();
        play.Do("frames 60");
        RG.data.css.isFirstTutorialFinished = true;
        RG.data.css.coins = 55;
        RG.data.Save("a save with progress");
        // The save is loaded by a fresh start so that the main menu offers Continue.
        play = new Play(folder: play.folder);
        play.Do("frames 120");
        Assert.Contains("Label: Continue", play.Texts());
        // by keyboard: Settings, then from Language down to Delete save
        play.Do("key S", "key Return", "frames 5", "key S", "key S", "key Return", "frames 5");
        Assert.Contains("Delete your save? All progress will be lost.", play.Texts());
        // No is preselected, so Return only closes the question and the 55 coins stay.
        play.Do("key Return", "frames 5");
        Assert.DoesNotContain("Delete your save?", play.Texts());
        Assert.Equal(55, RG.data.css.coins);

        // The question is asked again, D moves to Yes, and Return confirms it.
        play.Do("key Return", "frames 5", "key D", "key Return", "frames 10");
        Assert.Contains("Label: New game", play.Texts());
        Assert.False(RG.data.css.isFirstTutorialFinished);
        Assert.Equal(0, RG.data.css.coins);

        // A restart shows that the emptied slot was also written to disk.
        new Play(folder: play.folder).Do("frames 120");
        Assert.False(RG.data.css.isFirstTutorialFinished);
        Assert.Equal(0, RG.data.css.coins);
    }
}
