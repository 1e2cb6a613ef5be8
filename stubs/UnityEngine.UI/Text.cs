// Stand-in for UnityEngine.UI.Text (Unity UI): a legacy UI text; its string and font are kept.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
    }
}
