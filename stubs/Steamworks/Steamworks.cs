// Stand-in for Steamworks.NET (Valve Steam API wrapper): every call answers as an absent, unsubscribed Steam.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public override string ToString() => m_AppId.ToString();
    }

    public enum EOverlayToStoreFlag
    {
        k_EOverlayToStoreFlag_None = 0,
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private Callback() { }

        /// <summary>
        /// The delegate is dropped and never called, unlike Steamworks.NET, which dispatches it
        /// when callbacks run.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func) => new Callback<T>();
    }

    public static class SteamApps
    {
        public static bool BIsSubscribedApp(AppId_t appID) => false;

        public static string GetCurrentGameLanguage() => "english";
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag) { }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() => false;

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName) => false;

        public static bool StoreStats() => false;
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t(0);
    }
}
