/// <summary>
/// The declared order gives the values 0 to 4.
/// </summary>
public enum BonusSavePlace
{
    InPocketDirty,
    InPocketClean,
    OnWall,
    InPlayer,
    Vhs,
}
