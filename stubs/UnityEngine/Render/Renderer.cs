// Stand-in for UnityEngine.Renderer (Unity engine): draw state of a component (enabled, sorting, material); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get => m_Material;
            set => m_Material = value;
        }

        // Unity's rule: the first read makes this renderer its own copy of the shared material and keeps it.
        public Material material
        {
            get
            {
                if (m_Material == null || m_Material.owner != this)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material(Shader.Find("Sprites/Default"));
                    m_Material.owner = this;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                if (value != null) value.owner = this;
            }
        }
    }
}
