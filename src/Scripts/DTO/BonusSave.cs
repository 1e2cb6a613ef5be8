/// <summary>
/// Serializable record of a saved bonus, its place and its wall coordinates.
/// </summary>
[System.Serializable]
public class BonusSave
{
    public BonusType bonusType;
    public BonusSavePlace bonusSavePlace;
    public int coordinatesOnTheWallX;
    public int coordinatesOnTheWallY;
}
