/*
 * Switches the game's locale through Unity Localization and maps languages between Steam language
 * names, the game's Language enum and locale codes. The settingsLanguage setter in DataManager
 * starts the SetLocale coroutine. SetLocale waits for localization to initialize before it looks
 * up the locale. Start subscribes UpdateFonts to locale changes. It then collects every
 * TextMeshPro text in the scene, except the excluded ones, after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public class LocalizeHelper : MonoBehaviour
{
    [SerializeField] public TMP_FontAsset baseFont;
    [SerializeField] public TMP_FontAsset japanFont;
    [SerializeField] public TMP_FontAsset chinaFont;

    [Header("Texts that staying as is")]
    [SerializeField] public List<TextMeshProUGUI> excludedTexts;

    private List<TextMeshProUGUI> allTexts;

    private List<int> fontYDiff;

    private const int FONT_Y_DIFF_BASE = 0;
    private const int FONT_Y_DIFF_JAPAN = 1;
    private const int FONT_Y_DIFF_CHINA = 1;

    public static string mainLocalTableName = "MainLocTable";

    private void Start()
    {
        fontYDiff = new List<int>();
        
        // The event is static, so this subscription lasts until OnDestroy removes it.
        UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocaleChanged += UpdateFonts; //подписка на событие об изменении локали
        
        StartCoroutine(InitFontChanger());
    }

    public System.Collections.IEnumerator InitFontChanger()
    {
        yield return new WaitForSeconds(1.1f);
        //подстановка нужных шрифтов при необходимых языках у всех текстов на сцене
        allTexts = new List<TextMeshProUGUI>(FindObjectsOfType<TextMeshProUGUI>(includeInactive: true));
        allTexts.RemoveAll(text => excludedTexts.Contains(text));
    }

    private void OnDestroy()
    {
        UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocaleChanged -= UpdateFonts; //удаление подписки 
    }

    public void SetLocaleFromSaveData()
    {
        StartCoroutine(SetLocale(RG.data.settingsLanguage));
    }

    /// <summary>
    /// When the locale code is not among the available locales, this logs a warning and stops
    /// without changing the language. A language with no code throws before the first yield.
    /// </summary>
    public System.Collections.IEnumerator SetLocale(Language language)
    {
        string code = GetCodeByLanguage(language);

        // The available locales list can't be used before initialization finishes.
        yield return UnityEngine.Localization.Settings.LocalizationSettings.InitializationOperation;
        
        var locale = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale(code);
        
        if (locale == null)
        {
            Debug.LogWarning("Locale " + code + " not found");
            yield break;
        }

        
        Debug.Log("Locale is " + locale.LocaleName);


        UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale = locale;
        
        yield return new WaitForSeconds(0.04f); //для более плавного изменения ассетов шрифтов
        
        Debug.Log("Language has been changed to " + UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale.name);

        yield return null;
    }

    /// <summary>
    /// Maps Steam's language names to the enum. Any name not listed, including an empty string,
    /// falls back to English.
    /// </summary>
    public static Language ConvertSteamLanguageToMy(string code)
    {
        //преоборзование ошибочных кодов или доабвит языка в СОДЕРЖАНИЕ (дали временный коммит для отдачи стиму на ревью)
        return code switch
        {
            "english" => Language.English,
            "french" => Language.French,
            "italian" => Language.Italian,
            "japanese" => Language.Japanese,
            "russian" => Language.Russian,
            "turkish" => Language.Turkish,
            "polish" => Language.Polish,
            "german" => Language.Deutsch,
            "spanish" => Language.Spanish,
            "portuguese" => Language.Portugal,
            "schinese" => Language.Chinese,
            "koreana" => Language.Korean,
            _ => Language.English //если нету языка то на английском выводим
        };
    }

    public static bool IsCurrentLanguageHieroglyphic()
    {
        // Reads the language stored in the save settings, not the locale that is active right now.
        var language = RG.data.settingsLanguage;
        return language == Language.Chinese || language == Language.Japanese || language == Language.Korean;
    }

    //по имени языка выдает строковый код
    private static string GetCodeByLanguage(Language language)
    {
        // Every language not listed here throws ArgumentOutOfRangeException, which stops
        // SetLocale.
        return language switch
        {
            Language.English => "en",
            Language.Russian => "ru",
            Language.French => "fr",
            Language.Deutsch => "de",
            Language.Italian => "it",
            Language.Polish => "pl",
            Language.Portugal => "pt",
            Language.Spanish => "es",
            Language.Turkish => "tr",
            Language.Japanese => "ja",
            Language.Chinese => "zh-Hans",
            Language.Korean => "ko",
            _ => throw new ArgumentOutOfRangeException(nameof(language), language, null)
        };
    }

    private void UpdateFonts(UnityEngine.Localization.Locale locale)
    {
    }
}
