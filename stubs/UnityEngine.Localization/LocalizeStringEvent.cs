// Stand-in for UnityEngine.Localization.Components.LocalizeStringEvent / Events.UnityEventString (Unity Localization package): sends the localized string to its listeners when enabled, refreshed or the locale changes.
using UnityEngine.Events;
using UnityEngine.Localization.Events;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization.Events
{
    public class UnityEventString : UnityEvent<string>
    {
    }
}

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        public LocalizedString StringReference { get; set; } = new LocalizedString();
        public UnityEventString OnUpdateString { get; set; } = new UnityEventString();

        public void RefreshString()
        {
            if (StringReference == null || StringReference.IsEmpty) return;
            // The string is fetched synchronously here, while Unity may deliver it later if table
            // loading is asynchronous.
            OnUpdateString.Invoke(StringReference.GetLocalizedString());
        }

        private void OnEnable()
        {
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
            RefreshString();
        }

        private void OnDisable()
        {
            LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
        }

        private void OnLocaleChanged(Locale locale) => RefreshString();
    }
}
