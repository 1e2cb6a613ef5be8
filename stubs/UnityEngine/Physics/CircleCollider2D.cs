// Stand-in for UnityEngine.CircleCollider2D (Unity engine): a circle collider of a given radius.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector2 LocalSize => new Vector2(radius * 2f, radius * 2f);

        public override bool OverlapPoint(Vector2 point)
        {
            var c = WorldCenter();
            var s = transform.lossyScale;
            float r = radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            float dx = point.x - c.x, dy = point.y - c.y;
            return dx * dx + dy * dy <= r * r;
        }
    }
}
