/// <summary>
/// Four sound material kinds follow None, which is the zero default.
/// </summary>
public enum MaterialForSoundType
{
    None = 0,
    Hard,
    Waterfall,
    Pink,
    Slime,
}
