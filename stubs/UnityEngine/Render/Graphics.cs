// Stand-in for UnityEngine.Graphics (Unity engine): Blit copies pixels (nearest-neighbour when sizes differ) or runs the material's shader program.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest == null || source == null) return;
            Copy(source, dest);
            if (source is RenderTexture r && r.format != RenderTextureFormat.ARGB32) dest.StoreWritten();
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (dest == null) return;
            ShaderProgram program = mat != null && !ReferenceEquals(mat.shader, null) ? mat.shader.program : null;
            // A shader with no program does nothing here and the pixels are copied unchanged,
            // whereas Unity renders the source through the material's shader.
            if (program != null) program(mat, source, dest);
            else if (source != null) Copy(source, dest);
            else return;
            dest.StoreWritten();
        }

        private static void Copy(Texture source, Texture dest)
        {
            if (ReferenceEquals(source, dest) || source.width == 0 || source.height == 0) return;
            Color[] src = source.pixels;
            if (source.width == dest.width && source.height == dest.height)
            {
                System.Array.Copy(src, dest.pixels, src.Length);
                return;
            }
            for (int y = 0; y < dest.height; y++)
            {
                int sy = (int)((long)y * source.height / dest.height);
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = src[sy * source.width + (int)((long)x * source.width / dest.width)];
            }
        }
    }
}
