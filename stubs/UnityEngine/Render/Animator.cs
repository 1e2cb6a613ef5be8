// Stand-in for UnityEngine.Animator and UnityEngine.RuntimeAnimatorController (Unity engine): parameters and triggers are recorded; no animation runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // Every SetTrigger name, in call order (not Unity: lets tests see what the game asked to play).
        public List<string> triggers { get; } = new List<string>();

        public float speed { get; set; } = 1f;
        public bool keepAnimatorStateOnDisable { get; set; }

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
    }
}
