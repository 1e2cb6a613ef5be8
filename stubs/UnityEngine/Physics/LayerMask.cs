// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, with the fixed table of layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        int mask;

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;

        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) result |= 1 << layer;
            }
            return result;
        }

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
    }
}
