// Stand-in for UnityEngine.Localization.Locale / LocaleIdentifier (Unity Localization package): a language and its code.
namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public string Code { get; }

        public LocaleIdentifier(string code) { Code = code; }

        public static implicit operator LocaleIdentifier(string code) => new LocaleIdentifier(code);

        public override string ToString() => Code;
    }

    /// <summary>
    /// This is a plain class here, while Unity's Locale is a ScriptableObject asset.
    /// </summary>
    public class Locale
    {
        public LocaleIdentifier Identifier { get; }
        public string LocaleName { get; }
        public string name => LocaleName;

        public Locale(string code, string localeName)
        {
            Identifier = new LocaleIdentifier(code);
            LocaleName = localeName;
        }

        public override string ToString() => LocaleName;
    }
}
