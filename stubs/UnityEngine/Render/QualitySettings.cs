// Stand-in for UnityEngine.QualitySettings (Unity engine): vSyncCount, remembered only.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
