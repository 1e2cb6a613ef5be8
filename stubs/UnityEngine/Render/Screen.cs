// Stand-in for UnityEngine.Screen and UnityEngine.Resolution (Unity engine): a 384x216 window; SetResolution and fullScreen are remembered.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        internal const int ViewWidth = 384;
        internal const int ViewHeight = 216;

        public static int width { get; private set; } = ViewWidth;
        public static int height { get; private set; } = ViewHeight;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // This stub applies the size at once; Unity switches resolution only after the current
            // frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            width = ViewWidth;
            height = ViewHeight;
            fullScreen = false;
        }
    }
}
