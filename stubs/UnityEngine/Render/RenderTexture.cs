// Stand-in for UnityEngine.RenderTexture and UnityEngine.RenderTextureFormat (Unity engine): a render target held in memory; ARGB32 keeps 8 bits a channel, ARGBHalf keeps floats.
namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2 }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; }
        public int antiAliasing { get; set; } = 1;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.format = format;
            Allocate(width, height);
        }

        public bool Create() => true;

        // What the GPU keeps after a draw into this target.
        internal void StoreWritten()
        {
            // ARGBHalf keeps full floats here; Unity's keeps 16-bit halves.
            if (format != RenderTextureFormat.ARGB32) return;
            for (int i = 0; i < pixels.Length; i++) pixels[i] = To8Bit(pixels[i]);
        }
    }
}
