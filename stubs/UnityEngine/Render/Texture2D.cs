// Stand-in for UnityEngine.Texture2D and UnityEngine.TextureFormat (Unity engine): a readable 8-bit RGBA texture held in memory.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public Color GetPixel(int x, int y) => PixelClamped(x, y);

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    block[j * blockWidth + i] = PixelClamped(x + i, y + j);
            return block;
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            // An array of the wrong length is copied only as far as both arrays reach, whereas
            // Unity rejects an array smaller than the texture.
            int n = Math.Min(colors.Length, pixels.Length);
            for (int i = 0; i < n; i++) pixels[i] = To8Bit(colors[i]);
        }

        // Copies the source rectangle of RenderTexture.active to (destX, destY) of this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            if (src == null) return;
            int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                int sy = sy0 + j, dy = destY + j;
                if (sy < 0 || sy >= src.height || dy < 0 || dy >= height) continue;
                for (int i = 0; i < w; i++)
                {
                    int sx = sx0 + i, dx = destX + i;
                    if (sx < 0 || sx >= src.width || dx < 0 || dx >= width) continue;
                    pixels[dy * width + dx] = To8Bit(src.pixels[sy * src.width + sx]);
                }
            }
        }

        /// <summary>
        /// The body is empty because pixels already live in the array that other calls read,
        /// whereas Unity uploads them to the GPU here.
        /// </summary>
        public void Apply() { }
    }
}
