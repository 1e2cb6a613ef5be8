// Stand-in for UnityEngine.SpriteRenderer (Unity engine): sprite, tint and flips; bounds are the sprite's, scaled and placed by the transform.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 position = transform.position;
                if (sprite == null) return new Bounds(position, Vector3.zero);
                Vector3 scale = transform.lossyScale;
                Bounds local = sprite.bounds;
                // Ignores rotation; Unity's bounds enclose the rotated sprite.
                Vector3 size = Vector3.Scale(local.size, scale);
                return new Bounds(position + Vector3.Scale(local.center, scale),
                    new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
            }
        }
    }
}
