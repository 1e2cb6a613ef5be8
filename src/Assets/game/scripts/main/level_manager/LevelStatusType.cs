/// <summary>
/// Level states; None is 0, so an unset status reads as None.
/// </summary>
public enum LevelStatusType
{
    None = 0,
    RoomWashing,
    BonusMode,
    ToolWheel,
    HoverPicker,
    HoverBonusMini,
    Gameplay,
}
