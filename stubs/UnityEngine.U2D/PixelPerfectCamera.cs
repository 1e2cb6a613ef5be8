// Stand-in for UnityEngine.U2D.PixelPerfectCamera (Unity 2D): the pixel-perfect settings the game sets, kept only.
namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        /// <summary>
        /// These defaults differ from Unity's 100 PPU and 320x180.
        /// </summary>
        public int assetsPPU { get; set; } = 1;
        public int refResolutionX { get; set; } = 384;
        public int refResolutionY { get; set; } = 216;
        public bool stretchFill { get; set; }
    }
}
