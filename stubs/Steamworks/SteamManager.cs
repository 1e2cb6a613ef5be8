// Stand-in for SteamManager (Steamworks.NET companion script): Steam is never initialized here.
public static class SteamManager
{
    /// <summary>
    /// Always false, unlike the Steamworks.NET script, which reports whether Steam started.
    /// </summary>
    public static bool Initialized => false;
}
