/// <summary>
/// Pickaxe states; None is 0, so a default-initialized status reads as None.
/// </summary>
public enum PickaxeStatus
{
    None = 0,
    OutOfItem,
    FirstTopLayer,
    SecondButMainLayer,
    BothLayers,
}
