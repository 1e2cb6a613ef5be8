// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset made with CreateInstance.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            SerializerRules.FillEmpty(so);
            Callbacks.Call(so, "Awake");
            Callbacks.Call(so, "OnEnable");
            return so;
        }
    }
}
