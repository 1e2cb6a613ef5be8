// Stand-in for UnityEngine.Resources (Unity engine): assets registered by path, loaded by folder.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only assets added through Register exist here, while Unity loads from Resources folders.
    /// </summary>
    public static class Resources
    {
        static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        public static void Register(string path, Object asset) => assets.Add((path.Trim('/'), asset));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.Trim('/');
            var found = new List<T>();
            foreach (var (p, asset) in assets)
                if (asset is T t && asset && (folder.Length == 0 || p == folder || p.StartsWith(folder + "/"))) found.Add(t);
            return found.ToArray();
        }

        internal static void Clear() => assets.Clear();
    }
}
