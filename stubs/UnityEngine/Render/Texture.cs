// Stand-in for UnityEngine.Texture and UnityEngine.FilterMode (Unity engine): a width x height block of Color pixels, row 0 at the bottom.
namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        // Not Unity: the pixels themselves, row by row from the bottom, for C# shader programs (Graphics.Blit) to read and write.
        public Color[] pixels { get; internal set; } = new Color[0];

        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal void Allocate(int w, int h)
        {
            width = w < 0 ? 0 : w;
            height = h < 0 ? 0 : h;
            pixels = new Color[width * height];
        }

        internal Color PixelClamped(int x, int y)
        {
            if (width == 0 || height == 0) return Color.clear;
            x = x < 0 ? 0 : x >= width ? width - 1 : x;
            y = y < 0 ? 0 : y >= height ? height - 1 : y;
            return pixels[y * width + x];
        }

        // 8-bit storage: each channel clamped to 0..1 and rounded to a multiple of 1/255.
        internal static Color To8Bit(Color c) => (Color32)c;
    }
}
