// Stand-in for UnityEngine.Cursor (Unity engine): the system cursor's visibility, remembered only.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
