using UnityEngine.Localization.Settings;

/// <summary>
/// Static access point for managers and global flags; the reference fields stay null until
/// assigned.
/// </summary>
public class RG
{
    public static RgSoundManager sound;
    public static RgInputManager input;
    public static DataManager data;
    public static AchievementManager achievements;
    public static GameManager gm;
    
    // Global var
    public static bool SHOW_EARLY_ACCESS_MESSAGE = false; // controls the early access message that appears when initializing the game, to be false before send the version to steam
    public static bool STEAM_VERSION = false;   // should be TRUE before released
    public static bool ALWAYS_FULLSCREEN = false;   // always launches at fullscreen mode
    public static bool NO_EXIT_BUTTON = false;   // No exit button in title
    public static bool DebugForceXboxGamepad = false;   // debug, work with mouse at nearest
    public static bool DebugForceNewGame = false;
    public static bool DebugMuteMusic = false;
    public static bool isPsConsole = false;
    public static bool isXboxConsole = false;

    public static readonly float TOLERANCE = 0.00000000001f;
    public static uint expectedSteamAppId = 0;
    public static uint expectedDemoSteamAppId = 0;
    public static Steamworks.AppId_t steamAppId;
    public static System.Action OnLanguageUpdate;
    
    
    // -------- GLOBAL SUPPORT METHODS -------- 
    public static string Trns(string key) {
        return LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", key, null, FallbackBehavior.UseProjectSettings);
    }
    /// <summary>
    /// The arguments are passed as format arguments for the localized string.
    /// </summary>
    public static string Trns(string key, string arg1) {
        return LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", key, null, FallbackBehavior.UseProjectSettings, arg1);
    }
    public static string Trns(string key, string arg1, string arg2) {
        return LocalizationSettings.StringDatabase.GetLocalizedString("MainLocTable", key, null, FallbackBehavior.UseProjectSettings, arg1, arg2);
    }
}
