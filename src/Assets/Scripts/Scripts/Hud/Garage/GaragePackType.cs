/// <summary>
/// Two toy pack kinds; SceneBuilder.Garage pairs each one with its own rewards.
/// </summary>
public enum GaragePackType
{
    Bears,
    Skeletons,
}
