// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;

        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };
    }
}
