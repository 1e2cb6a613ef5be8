/// <summary>
/// The room's current interaction state, from none through washing, hovering and picking.
/// </summary>
public enum RoomStatusType
{
    None = 0,
    RoomWashing,
    BonusMode,
    HoverPicker,
    HoverButton,
    HoverBonusMini,
    StickerToWall,
    Gameplay,
    IsCdOrVhsPickerMode,
}
