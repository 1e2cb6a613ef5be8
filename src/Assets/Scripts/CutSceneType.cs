/// <summary>
/// Two cut scenes with fixed values: Intro is 0 and Ending is 1.
/// </summary>
public enum CutSceneType
{
    Intro = 0,
    Ending = 1,
}
