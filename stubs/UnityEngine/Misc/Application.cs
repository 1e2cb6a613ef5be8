// Stand-in for UnityEngine.Application (Unity engine): save folder, version, quit request and the log event.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string persistentDataPathValue;
        public static bool quitRequested { get; internal set; }

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Unity returns the project's own version string; this stub always gives "1.0.0".
        /// </summary>
        public static string version => "1.0.0";

        public static int targetFrameRate { get; set; } = -1;

        // the default is a folder under the system temp folder.
        public static string persistentDataPath
        {
            get
            {
                string path = persistentDataPathValue ??= Path.Combine(Path.GetTempPath(), "MoldwasherData");
                Directory.CreateDirectory(path);
                return path;
            }
            set => persistentDataPathValue = value;
        }

        /// <summary>
        /// This is an empty body: no URL is opened, unlike Unity, which hands the URL to the
        /// system.
        /// </summary>
        public static void OpenURL(string url) { }

        /// <summary>
        /// This only sets quitRequested; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => quitRequested = true;

        internal static void RaiseLogMessage(string condition, LogType type) => logMessageReceived?.Invoke(condition, "", type);

        internal static void ResetState()
        {
            quitRequested = false;
            logMessageReceived = null;
        }
    }
}
