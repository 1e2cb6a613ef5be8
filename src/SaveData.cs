/*
 * Holds the serializable save state: three save slots plus player settings and the version and
 * build type that wrote them. After loading, CheckAndFixSavingFiles lets each slot repair itself,
 * fills in a missing language, and reconciles saves between demo and full builds. It then stamps
 * the current version and build type.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveData
{
    public SaveSlot saveSlot1;
    public SaveSlot saveSlot2;
    public SaveSlot saveSlot3;
    public bool settings_fullscreen = true;
    public float settings_musicVolume = 1;
    public float settings_soundVolume = 1;
    public float settings_shaders = 0f;
    public float settings_crt = 0f;
    public string gameVersion = "0.0.0.0";
    public bool isDemo;
    public float settings_gamepadSpeed = 1f;
    public Language settings_languageNew;

    public SaveData()
    {
        saveSlot1 = new SaveSlot();
        saveSlot2 = new SaveSlot();
        saveSlot3 = new SaveSlot();
    }

    public int CheckAndFixSavingFiles()
    {
        int versionOldType = -1; // либо -1 если нет сейва, либо 0, если тип не определен, либо индекс последней версии
        // A save without a language setting gets the default language.
        if (settings_languageNew == Language.None)
            settings_languageNew = RG.data.GetDefaultLanguage();
        if (saveSlot1 != null)
        {
            // Only slot 1's result is returned. The results from slots 2 and 3 are discarded.
            versionOldType = saveSlot1.CheckAndFixSavingFile();
        }
        saveSlot2?.CheckAndFixSavingFile();
        saveSlot3?.CheckAndFixSavingFile();
        
        UnityEngine.Debug.Log("Saving files checked and fixed. versionOldType " + versionOldType);
        
        // A slot-1 save of old type 2, not written by a demo, is marked as non-existent when
        // loaded by a demo build.
        if (versionOldType == 2 && saveSlot1 != null && !isDemo && (RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo))
        {
            saveSlot1.isExistSaving = false;
            UnityEngine.Debug.Log("Demo is not compatible with main game saving files. New game will be created.");
        }

        if (saveSlot1 != null)
        {
            // In a full build, a slot-1 save from a demo or of old type 0 or 1 has its first
            // opened-level index capped at 3. For example, 7 becomes 3 and 2 stays 2.
            if ((isDemo || versionOldType == 0 || versionOldType == 1) && 
                RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.Demo && RG.gm.GAME_BUILD_TYPE != GameManager.GameBuildType.MainSkuDemo &&
                saveSlot1.openedLevelIndexes[0] > 3)
            {
                saveSlot1.openedLevelIndexes[0] = 3;
            }
        }
        
        // The stamp comes after the checks, so they compare against the values stored by the build
        // that wrote the save.
        gameVersion = UnityEngine.Application.version;
        isDemo = RG.gm.GAME_BUILD_TYPE is GameManager.GameBuildType.Demo or GameManager.GameBuildType.MainSkuDemo;

        return versionOldType;
    }
}
