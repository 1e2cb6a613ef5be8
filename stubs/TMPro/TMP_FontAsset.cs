// Stand-in for TMPro.TMP_Asset / TMP_FontAsset (TextMeshPro): a font asset carrying its material.
using UnityEngine;

namespace TMPro
{
    public class TMP_Asset : ScriptableObject
    {
        public Material material;
    }

    public class TMP_FontAsset : TMP_Asset
    {
    }
}
