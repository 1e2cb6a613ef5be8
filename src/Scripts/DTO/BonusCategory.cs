/// <summary>
/// The declared order gives the values 0 to 3.
/// </summary>
public enum BonusCategory
{
    Sticker,
    Toy,
    Coin,
    Disc,
}
