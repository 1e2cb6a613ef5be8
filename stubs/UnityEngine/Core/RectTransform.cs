// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with a UI rectangle size.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
