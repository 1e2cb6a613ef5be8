// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): a scroll view's vertical position (1 = top), kept only.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
