// Stand-in for UnityEngine.Collider2D (Unity engine): an axis-aligned 2D shape on an object (position, offset, size times scale).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public bool isTrigger { get; set; }

        internal virtual Vector2 LocalSize => new Vector2(0f, 0f);

        public Bounds bounds
        {
            get
            {
                Area(out var x0, out var y0, out var x1, out var y1);
                return new Bounds(new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0f));
            }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>
        /// The point is tested against the axis-aligned box from Area, which ignores rotation and
        /// the collider's real shape, whereas Unity tests the collider's actual geometry.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point)
        {
            Area(out var x0, out var y0, out var x1, out var y1);
            return point.x >= x0 && point.x <= x1 && point.y >= y0 && point.y <= y1;
        }

        internal Vector2 WorldCenter()
        {
            var p = transform.position;
            var s = transform.lossyScale;
            return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
        }

        internal void Area(out float x0, out float y0, out float x1, out float y1)
        {
            var c = WorldCenter();
            var s = transform.lossyScale;
            var size = LocalSize;
            float hw = System.Math.Abs(size.x * s.x) * 0.5f, hh = System.Math.Abs(size.y * s.y) * 0.5f;
            x0 = c.x - hw;
            x1 = c.x + hw;
            y0 = c.y - hh;
            y1 = c.y + hh;
        }
    }
}
