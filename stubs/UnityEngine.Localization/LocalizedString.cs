// Stand-in for UnityEngine.Localization.LocalizedString (Unity Localization package): a reference to one table entry.
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    public class LocalizedString
    {
        public TableReference TableReference { get; set; }
        public TableEntryReference TableEntryReference { get; set; }

        public bool IsEmpty => string.IsNullOrEmpty(TableReference.TableCollectionName) || string.IsNullOrEmpty(TableEntryReference.Key);

        public void SetReference(TableReference table, TableEntryReference entry)
        {
            TableReference = table;
            TableEntryReference = entry;
        }

        /// <summary>
        /// Only the selected locale is used here, while Unity also offers arguments and a locale
        /// override.
        /// </summary>
        public string GetLocalizedString() =>
            LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference);
    }
}
