// Stand-in for UnityEngine.Font (Unity engine): a font asset with its material (a blank 1x1 glyph texture unless one is given).
namespace UnityEngine
{
    public class Font : Object
    {
        private Material m_Material;

        public Material material
        {
            get
            {
                if (ReferenceEquals(m_Material, null))
                    m_Material = new Material(Shader.Find("GUI/Text Shader")) { mainTexture = new Texture2D(1, 1) };
                return m_Material;
            }
            set => m_Material = value;
        }
    }
}
