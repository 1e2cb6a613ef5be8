// Stand-in for UnityEngine.Localization.Settings.LocalizationSettings (Unity Localization package): the game's 12 locales, the selected one, the string database.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public enum FallbackBehavior
    {
        UseProjectSettings,
    }

    public interface ILocalesProvider
    {
        Locale GetLocale(LocaleIdentifier id);
    }

    internal class LocalesProvider : ILocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();

        public Locale GetLocale(LocaleIdentifier id) => Locales.Find(l => l.Identifier.Code == id.Code);
    }

    public class LocalizationSettings
    {
        private static readonly LocalizationSettings instance = new LocalizationSettings();
        /// <summary>
        /// The locale list is fixed in code here, while Unity reads the available locales from the
        /// project's localization settings.
        /// </summary>
        private static readonly LocalesProvider locales = new LocalesProvider
        {
            Locales =
            {
                new Locale("en", "English (en)"),
                new Locale("ru", "Russian (ru)"),
                new Locale("fr", "French (fr)"),
                new Locale("de", "German (de)"),
                new Locale("it", "Italian (it)"),
                new Locale("pl", "Polish (pl)"),
                new Locale("pt", "Portuguese (pt)"),
                new Locale("es", "Spanish (es)"),
                new Locale("tr", "Turkish (tr)"),
                new Locale("ja", "Japanese (ja)"),
                new Locale("zh-Hans", "Chinese (Simplified) (zh-Hans)"),
                new Locale("ko", "Korean (ko)"),
            }
        };
        private static Locale selectedLocale = locales.Locales[0];

        private LocalizationSettings() { }

        public static event Action<Locale> SelectedLocaleChanged;

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();

        public static ILocalesProvider AvailableLocales => locales;

        /// <summary>
        /// This handle is always complete here, while in Unity the initialization operation may
        /// still be running when first read.
        /// </summary>
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation =>
            new AsyncOperationHandle<LocalizationSettings>(instance);

        public static Locale SelectedLocale
        {
            get => selectedLocale;
            set
            {
                if (value == null || value == selectedLocale) return;
                selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        internal static void ResetState()
        {
            selectedLocale = locales.Locales[0];
            SelectedLocaleChanged = null;
            StringDatabase.ClearCache();
        }
    }
}
