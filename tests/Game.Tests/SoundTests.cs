using FMOD.Studio;
using FMODUnity;
using Xunit;

public class SoundTests
{
    // the newest FMOD instance of that event: each scene's sound manager makes its own
    public static EventInstance Event(string name) => RuntimeManager.Instances.FindLast(i => i.Path == "event:/" + name);

    public static bool IsPlaying(string name)
    {
        // Only the state is read, and the call's result is ignored.
        Event(name).getPlaybackState(out PLAYBACK_STATE state);
        return state == PLAYBACK_STATE.PLAYING;
    }

    [Fact]
    public void HubMusicPlaysAtTheSettingsVolumeAndMTogglesIt()
    {
        var play = new Play();
        play.Do("frames 120");

        Assert.Equal(MusicTrackTypes.MusicTrackType.MusicHub, RG.sound.currentMusicTrackType);
        Assert.True(IsPlaying("MusicHub"));
        // every washing loop runs from the start, silent until a tool sprays
        Assert.True(IsPlaying("PowerWashing"));
        Event("PowerWashing").getParameterByName("Volume", out float loopVolume);
        // A loop volume of 0 means the washing sound plays but is silent.
        Assert.Equal(0f, loopVolume);

        RG.data.settingsMusic = 0.5f;
        Event("MusicHub").getVolume(out float volume);
        // The music setting of 0.5 times further factors of 0.5 and 0.9 gives 0.225.
        Assert.Equal(0.5f * 0.5f * 0.9f, volume, 4);

        // M stops the music and sets the setting to 0. A second M restores the earlier 0.5 and
        // restarts the music.
        play.Do("key M");
        Assert.False(IsPlaying("MusicHub"));
        Assert.Equal(0f, RG.data.settingsMusic);
        play.Do("key M");
        Assert.True(IsPlaying("MusicHub"));
        Assert.Equal(0.5f, RG.data.settingsMusic);
    }

    [Fact]
    public void ALevelStartsItsOwnMusic()
    {
        var play = new Play();
        play.Do("frames 120");
        RG.data.css.isFirstTutorialFinished = true;
        // With the tutorial marked done, the button at (192, 118) leads straight into the home
        // room.
        play.Do("mouse 192 118", "frames 2", "click", "frames 200");
        Assert.Equal(GameManager.GameScene.TheHomeRoomScene, RG.gm.currentGameScene);
        Assert.True(IsPlaying("MusicHub"));

        // debug mode: 5 in the home room starts the sixth level of the first branch
        DebugTests.Type(play, "fzvbnkoi");
        play.Do("key Alpha5", "frames 60");
        Assert.Equal(LevelType.FridgeDoorBottom, RG.gm.currentLevelType);
        Assert.Equal(MusicTrackTypes.MusicTrackType.MusicLevelsNightShift, RG.sound.currentMusicTrackType);
        Assert.True(IsPlaying("MusicLevelsNightShift"));
        Assert.False(IsPlaying("MusicHub"));

        // the level menu's Home, music turned off, 0 starts the first level: the old music stops; turned back on,
        // the first level's music alone
        play.Do("key Escape", "frames 5", "mouse 192 68", "frames 2", "click", "frames 200");
        // Because the music is off before the next level starts, a playing night-shift track would
        // show that the old music was never stopped.
        RG.data.settingsMusic = 0;
        play.Do("key Alpha0", "frames 60");
        Assert.Equal(LevelType.FridgeLevel1, RG.gm.currentLevelType);
        Assert.False(IsPlaying("MusicLevelsNightShift"));
        // The track type has already switched to the first level's while the music was off.
        // Turning it back on plays that track.
        RG.data.settingsMusic = 0.5f;
        Assert.Equal(MusicTrackTypes.MusicTrackType.MusicLevels1, RG.sound.currentMusicTrackType);
        Assert.True(IsPlaying("MusicLevels1"));
    }
}
