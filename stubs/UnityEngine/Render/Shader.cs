// Stand-in for UnityEngine.Shader (Unity engine): a named shader whose effect, when it has one, is a C# program run by Graphics.Blit.
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void ShaderProgram(Material material, Texture source, RenderTexture destination);

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> registered = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        internal ShaderProgram program { get; }

        public Shader(string name, ShaderProgram program)
        {
            this.name = name;
            this.program = program;
            registered[name] = this;
        }

        private Shader(string name) { this.name = name; }

        /// <summary>
        /// An unknown name gives a new, unregistered shader with no program, whereas Unity returns
        /// null.
        /// </summary>
        public static Shader Find(string name) => registered.TryGetValue(name, out Shader s) ? s : new Shader(name);

        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                if (!propertyIds.TryGetValue(name, out int id))
                {
                    id = propertyIds.Count + 1;
                    propertyIds[name] = id;
                }
                return id;
            }
        }
    }
}
