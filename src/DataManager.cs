using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using UnityEngine;

public class DataManager
{
    private const string FILE_NAME = "savedData";
    private const int JOURNAL_SAVEDATA_SIZE = 16384;
    public SaveData saveData;
    public SaveSlot currentSaveSlot;
    public System.Action onLanguageChange; //field for dynamic language change
    public bool isDataManagerInitialized;

    private string MainSavePath => Application.persistentDataPath + FILE_NAME;
    private string BackupSavePath => Application.persistentDataPath + FILE_NAME + ".bak";

    //сокращение слота сохранений
    public SaveSlot css => currentSaveSlot;

    #region setters/getters

    public float settingsMusic
    {
        get => saveData.settings_musicVolume;
        set
        {
            if (value > 0)
            {
                if (saveData.settings_musicVolume < 0.01f)
                    RG.sound.PlayCurrentMusic();
                saveData.settings_musicVolume = Mathf.Min(value, 1);
            }
            else
            {
                saveData.settings_musicVolume = 0;
            }

            RG.sound.UpdateMusicVolume();
        }
    }

    public float settingsSound
    {
        get => saveData.settings_soundVolume;
        set
        {
            saveData.settings_soundVolume = Mathf.Max(value, 0);
            RG.sound.UpdateSpraySoundsVolume();
        }
    }

    public Language settingsLanguage
    {
        get => saveData.settings_languageNew;
        set
        {
            saveData.settings_languageNew = value;
            RG.gm.StartCoroutine(RG.gm.localizeHelper.SetLocale(value));
            onLanguageChange?.Invoke();
        }
    }

    public float settingsGamepadSpeed
    {
        get => saveData.settings_gamepadSpeed;
        set => saveData.settings_gamepadSpeed = value;
    }

    #endregion

    public void DeleteSaveData(int index)
    {
        switch (index)
        {
            case 0:
                saveData.saveSlot1 = new SaveSlot();
                break;
            case 1:
                saveData.saveSlot2 = new SaveSlot();
                break;
            case 2:
                saveData.saveSlot3 = new SaveSlot();
                break;
        }

        ChooseSaveProfile(index);

        Debug.Log($"Save data {index + 1} was deleted");
        Save($"Save data {index + 1} was deleted");
    }

    public void ChooseSaveProfile(int index)
    {
        Debug.Log($"Save profile index is {index}");

        switch (index)
        {
            case -1:
                //for startGame avoiding 'currentSaveSlot' is null 
            case 0:
                currentSaveSlot = saveData.saveSlot1;
                break;
            case 1:
                currentSaveSlot = saveData.saveSlot2;
                break;
            case 2:
                currentSaveSlot = saveData.saveSlot3;
                break;
        }

        if (index > -1 && (!currentSaveSlot.isExistSaving || RG.DebugForceNewGame))
            SetDefaultValues();

        isDataManagerInitialized = true;
    }

    public void RestoreDefaultSettings()
    {
        //теперь с этого момента это не только получение данных при первом запуске, но и восстановление дефолтных настроек

        //languages
        settingsMusic = 1f;
        settingsSound = 1f;
        settingsLanguage = GetDefaultLanguage();

        //settings
        saveData.settings_fullscreen = true;
        saveData.settings_musicVolume = 1f;
        saveData.settings_soundVolume = 1f;
        saveData.settings_shaders = 0.0F;
        saveData.settings_crt = 0.0F;
        settingsGamepadSpeed = 1f;
    }

    public void Save(string debugMessage)
    {
        // условия на запрет сохранения
        if (GameManager.instance && GameManager.instance.IS_SAVES_DISABLED)
        {
            Debug.Log($"skip saving: {debugMessage}");
            return;
        }

        if (!isDataManagerInitialized)
        {
            Debug.Log($"Data was not saved. isInitialized: {isDataManagerInitialized} currentSaveSlot == null: {currentSaveSlot == null}");
            return;
        }

        Debug.Log($"Saved: {debugMessage}");

        try
        {
            string mainSavePath = MainSavePath;
            string backupSavePath = BackupSavePath;

            // Copy main save file to backup
            if (File.Exists(mainSavePath) && new FileInfo(mainSavePath).Length > 0)
            {
                if (File.Exists(backupSavePath))
                {
                    File.Delete(backupSavePath);
                }
                File.Copy(mainSavePath, backupSavePath); // backup
            }

            using (FileStream stream = File.Create(mainSavePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(stream, saveData);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"[DataManager] error while saving file: {ex.Message}");
        }
    }

    public void Load()
    {
        #if UNITY_STANDALONE_WIN || UNITY_EDITOR
        WindowsBaseLoading();
        #endif
    }

    private void WindowsBaseLoading()
    {
        string mainSavePath = MainSavePath;
        string backupSavePath = BackupSavePath;

        if (File.Exists(mainSavePath) && new FileInfo(mainSavePath).Length > 0 && TryDeserializeSave(mainSavePath))
        {
            return;
        }

        Debug.LogWarning("[DataManager] Main save file is corrupted. Trying loading backup...");

        if (File.Exists(backupSavePath) && new FileInfo(backupSavePath).Length > 0 && TryDeserializeSave(backupSavePath))
        {
            Save("Restore the structure from the backup");
        }
        else
        {
            Debug.LogError("[DataManager] Can't load main save and backup. Creating new save data.");
            CreateNewSaveData();
            RgBoot.OnDataLoadingComplete.Invoke(new byte[0], true);
        }
    }

    private bool TryDeserializeSave(string path)
    {
        try
        {
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                BinaryFormatter bf = new BinaryFormatter();
                saveData = (SaveData)bf.Deserialize(stream);
                saveData.CheckAndFixSavingFiles();

                var jsonData = JsonUtility.ToJson(saveData, prettyPrint: true);
                Debug.Log($"<color=green>Save file loaded from {path}!</color> Content:\n{jsonData}");
                RgBoot.OnDataLoadingComplete.Invoke(new byte[0], false);
                currentSaveSlot.isExistSaving = true;
                return true;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"[DataManager] Deserialize Save file error {path}: {ex.Message}");
            return false;
        }
    }

    public void DebugSaveDataFromFile()
    {
        //для отладки сохранений
        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Open(Application.persistentDataPath + FILE_NAME, FileMode.Open);
        var debugSave = (SaveData)bf.Deserialize(file);
        var jsonData = JsonUtility.ToJson(debugSave, prettyPrint: true);
        Debug.Log($"<color=green>Save file</color> Content:\n{jsonData}");
        file.Close();
    }

    public void DebugCurrentSaveData()
    {
        //для отладки сохранений
        var jsonData = JsonUtility.ToJson(saveData, prettyPrint: true);
        Debug.Log($"<color=green>Current save data</color> Content:\n{jsonData}");
    }

    public void CreateNewSaveData()
    {
        //если не было прозведено удачного восстановления
        Debug.Log("Save file/blob is not exist, creating the new one");
        saveData = new SaveData();
        RestoreDefaultSettings();
    }

    public void ByteDataToSaveData(byte[] byteData)
    {
        try
        {
            using (MemoryStream memoryStream = new MemoryStream(byteData))
            {
                BinaryFormatter bf = new BinaryFormatter();
                saveData = (SaveData)bf.Deserialize(memoryStream);
                memoryStream.Close();
            }
            saveData.CheckAndFixSavingFiles();
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Ошибка ByteDataToSaveData: " + ex.Message);
        }
    }

    public byte[] GetSaveDataInByteArray()
    {
        byte[] byteArray = null;

        using (var stream = new MemoryStream(JOURNAL_SAVEDATA_SIZE))
        {
            var bf = new BinaryFormatter();
            bf.Serialize(stream, saveData);
            stream.Close();
            byteArray = stream.GetBuffer();
        }

        return byteArray;
    }

    #region languages

    public Language GetDefaultLanguage()
    {
        //это на самом деле крайне бесполезная инфа, потому что окно выбора языка в стиме не меняет steam_language/Steamworks.SteamApps.GetCurrentGameLanguage()
        GameManager.GameBuildType buildType = RG.gm.GAME_BUILD_TYPE;
        if (buildType == GameManager.GameBuildType.Demo || buildType == GameManager.GameBuildType.Steam // обрабатываем shared версию
            || buildType == GameManager.GameBuildType.MainSkuDemo) // обрабатываем demo from main-sku
        {
            if (SteamManager.Initialized)
            {
                return LocalizeHelper.ConvertSteamLanguageToMy(SteamApps.GetCurrentGameLanguage());
            }
        }

        return Language.English;
    }

    #endregion

    public void SetDefaultValues()
    {
        Debug.Log("Set Default Save Data");
        saveData.gameVersion = Application.version;
        saveData.isDemo = (RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.Demo || RG.gm.GAME_BUILD_TYPE == GameManager.GameBuildType.MainSkuDemo) ? true : false;
        currentSaveSlot.NewSaveDataInit();
    }
}
