// Stand-in for UnityEngine.UI.Graphic (Unity UI): base of UI visuals, holding their colour; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        /// <summary>
        /// Does nothing here, whereas Unity marks the graphic for rebuild.
        /// </summary>
        public virtual void SetAllDirty() { }
    }
}
