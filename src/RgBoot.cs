/*
 * Boots the game from Awake. It fixes the frame rate and cursor, marks Steam builds, installs the
 * sound and input managers into RG, and wires the static startup events to its own handlers.
 * Startup then runs as a chain of events: a user login, fired at once or after Steam checks in a
 * coroutine, creates the DataManager and fires data initialization, whose handler calls Load. When
 * OnDataLoadingComplete is raised, the save is created or restored, profile 0 is chosen and
 * achievements are set up. Steam check failures only set a main-menu error message and never stop
 * the chain.
 */
using System;
using System.Collections;
using Steamworks;
using UnityEngine;

public class RgBoot : MonoBehaviour
{
    public RgSoundManager rgSoundManager;
    public RgInputManager rgInputManager;
    public GameManager gameManager;

    public static Action OnUserLoggedIn;
    public static Action OnUserLoggedOut;
    public static Action<string> OnUserLoggedError;
    public static Action OnDataInitializationError;
    public static Action OnDataInitializationComplete;
    public static Action<byte[], bool> OnDataLoadingComplete;
    public static Action OnDataLoadingError;
    public static Action OnExit;
    public static Action ForcePause;
    public static Action UnPause;

    private void Awake()
    {
        InitBase();
        // Must follow InitBase, because the events invoked along this path are called without null
        // checks, so the handlers have to be subscribed first.
        InitPlatformServices();
    }

    private void InitBase()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        Cursor.visible = false;
        int launcher_on = 0;

        switch (GameManager.instance.GAME_BUILD_TYPE)
        {
            case GameManager.GameBuildType.Demo:
            case GameManager.GameBuildType.Steam:
            case GameManager.GameBuildType.MainSkuDemo:
                RG.STEAM_VERSION = true;
                break;
            default:
                break;
        }

        RG.SHOW_EARLY_ACCESS_MESSAGE = true;

        if (launcher_on != 0)
        {
            RG.ALWAYS_FULLSCREEN = true;
            RG.NO_EXIT_BUTTON = true;
            Screen.fullScreen = true;
        }

        // An existing RG.sound is kept; only when none is set is this scene's manager activated
        // and used. RG.input below follows the same rule.
        if (RG.sound == null)
        {
            rgSoundManager.gameObject.SetActive(true);
            RG.sound = rgSoundManager;
        }

        if (RG.input == null)
        {
            rgInputManager.gameObject.SetActive(true);
            RG.input = rgInputManager;
        }

        OnUserLoggedIn += OnUserLoggedChangeHandler;
        OnDataInitializationComplete += OnDataInitializationCompleteHandler;
        OnDataLoadingComplete += OnDataLoadingCompleteHandler;
    }

    private void InitPlatformServices()
    {
        if (RG.STEAM_VERSION)
        {
            StartCoroutine(SteamInitializing());
        }
        else
        {
            OnUserLoggedIn();
        }
    }

    private IEnumerator SteamInitializing()
    {
        // Defers the Steam checks by at least 0.01 seconds of scaled time, so they run on a later
        // frame than Awake.
        yield return new WaitForSeconds(0.01f);
        string errorMsg = "Something went wrong";
        try
        {
            // Reading SteamManager.Initialized is wrapped so that an exception only sets the error
            // message and logs it, instead of ending the coroutine.
            Debug.Log("SteamManager.Initialized = " + SteamManager.Initialized);
        }
        catch (Exception e)
        {
            RG.gm.mainMenuManager.errorMessage = errorMsg;
            Debug.LogError(e);
        }

        if (SteamManager.Initialized)
        {
            RG.steamAppId = SteamUtils.GetAppID();
            uint correctId = RG.expectedSteamAppId;
            // For example, a Demo build with USE_MAIN_SKU_DOR_DEMO false must match
            // expectedDemoSteamAppId, while Steam, MainSkuDemo, or Demo with the flag true must
            // match expectedSteamAppId.
            if (RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo && !RG.gm.USE_MAIN_SKU_DOR_DEMO)
            {
                correctId = RG.expectedDemoSteamAppId;
            }

            if (RG.steamAppId.m_AppId != correctId)
            {
                RG.gm.mainMenuManager.errorMessage = errorMsg;
                Debug.LogError("wrong app id " + RG.steamAppId);
            }
            else if (!SteamApps.BIsSubscribedApp(new AppId_t(correctId)))
            {
                Debug.LogError("license error");
                RG.gm.mainMenuManager.errorMessage = errorMsg;
            }
        }
        else
        {
            RG.gm.mainMenuManager.errorMessage = errorMsg;
        }

        // Reached on every path, including failed checks, so loading goes on with the error
        // message already set.
        OnUserLoggedIn();
    }


    private void OnUserLoggedChangeHandler()
    {
        if (RG.data == null)
        {
            RG.data = new DataManager();
        }
        // Chains straight into loading, which works only because this instance subscribed the
        // handler in InitBase.
        OnDataInitializationComplete();
    }

    private void OnDataInitializationCompleteHandler()
    {
        RG.data.Load();
    }

    private void OnDataLoadingCompleteHandler(byte[] byteData, bool isNewGame = false)
    {
        // A forced new game or an OfflineEvent build ignores byteData entirely.
        if (isNewGame || GameManager.instance.DO_FORCE_NEW_GAME || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.OfflineEvent)
        {
            RG.data.CreateNewSaveData();
        }
        else
        {
            // byteData must be non-null here. An empty array skips deserialization and only
            // applies the locale from RG.data's current save data.
            if (byteData.Length > 0)
            {
                RG.data.ByteDataToSaveData(byteData);
                Debug.Log("OnDataLoadingCompleteHandle 1. byteData.Length " + byteData.Length);
            }
            else
            {
                Debug.Log("OnDataLoadingCompleteHandler 2.");
                GameManager.instance.localizeHelper.SetLocaleFromSaveData();
            }
        }


        // Runs on every branch, after the save data has been created or restored.
        RG.data.ChooseSaveProfile(0);
        RG.sound.UpdateSpraySoundsVolume();
        // Achievements are created once; a later load keeps the existing manager.
        if (RG.achievements == null)
        {
            RG.achievements = new AchievementManager();
        }
    }

    private void OnApplicationQuit()
    {
    }
}
