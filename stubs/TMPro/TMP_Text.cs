// Stand-in for TMPro.TMP_Text / TextMeshProUGUI (TextMeshPro): keeps the text and the properties the game sets; draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        private TMP_FontAsset m_font;

        public string text { get; set; } = "";

        public TMP_FontAsset font
        {
            get => m_font ??= new TMP_FontAsset();
            set => m_font = value;
        }

        public Material fontSharedMaterial { get; set; }

        public int maxVisibleCharacters { get; set; } = 99999;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
