// Stand-in for UnityEngine.Localization.Settings.LocalizedStringDatabase (Unity Localization package): string tables read from <Table>.<code>.tsv beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    public class LocalizedStringDatabase
    {
        private readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference,
            Locale locale = null, FallbackBehavior fallbackBehavior = FallbackBehavior.UseProjectSettings,
            params object[] arguments)
        {
            string table = tableReference.TableCollectionName;
            string key = tableEntryReference.Key;
            string code = (locale ?? LocalizationSettings.SelectedLocale).Identifier.Code;
            // Falls back to the en table whatever fallbackBehavior says, and returns the key
            // itself when neither table has it, where the package follows the project's fallback
            // and missing-translation settings.
            if (!GetTable(table, code).TryGetValue(key, out string text) && !GetTable(table, "en").TryGetValue(key, out text))
                return key;
            return arguments != null && arguments.Length > 0 ? string.Format(text, arguments) : text;
        }

        internal void ClearCache() => tables.Clear();

        private Dictionary<string, string> GetTable(string table, string code)
        {
            string fileName = table + "." + code + ".tsv";
            if (tables.TryGetValue(fileName, out var entries)) return entries;
            entries = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, fileName);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    if (tab <= 0) continue;
                    entries[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
            tables[fileName] = entries;
            return entries;
        }
    }
}
