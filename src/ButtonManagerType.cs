/// <summary>
/// Tags which screen a button manager serves: main menu, level or home room.
/// </summary>
public enum ButtonManagerType
{
    MainMenu,
    LevelRoom,
    HomeRoom,
}
