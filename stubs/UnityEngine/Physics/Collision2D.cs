// Stand-in for UnityEngine.Collision2D and ContactPoint2D (Unity engine): what a collision message tells about the other collider.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.contacts = contacts;
        }

        public Collider2D collider { get; }

        public GameObject gameObject => collider.gameObject;

        public ContactPoint2D[] contacts { get; }
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector2 point { get; }

        public Vector2 normal { get; }
    }
}
