// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a rectangle collider of a given size.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        Vector2 sizeValue = new Vector2(1f, 1f);

        public Vector2 size { get => sizeValue; set => sizeValue = value; }

        internal override Vector2 LocalSize => sizeValue;
    }
}
