// Stand-in for UnityEngine.Localization.Tables.TableReference / TableEntryReference (Unity Localization package): a table name and an entry key.
namespace UnityEngine.Localization.Tables
{
    /// <summary>
    /// These hold a name or key only here, while Unity also allows a table GUID and numeric key
    /// ids.
    /// </summary>
    public struct TableReference
    {
        public string TableCollectionName { get; private set; }

        public static implicit operator TableReference(string tableCollectionName) =>
            new TableReference { TableCollectionName = tableCollectionName };

        public override string ToString() => TableCollectionName;
    }

    public struct TableEntryReference
    {
        public string Key { get; private set; }

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { Key = key };

        public override string ToString() => Key;
    }
}
