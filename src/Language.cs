/// <summary>
/// Game languages; None is 0, so an unset language is distinct from English.
/// </summary>
public enum Language
{
    None = 0,
    English,
    French,
    Italian,
    Deutsch,
    Spanish,
    Japanese,
    Chinese,
    Russian,
    Polish,
    Portugal,
    Turkish,
    Korean,
}
