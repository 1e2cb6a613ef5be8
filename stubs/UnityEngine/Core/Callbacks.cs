// Stand-in helper for the Unity engine's message calls: finds script callbacks by name (any visibility, inherited) and calls them safely.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Callbacks
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name, bool allowOneParam)
        {
            var key = (type, allowOneParam ? name + "/1" : name);
            if (cache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (m.GetParameters().Length == 0 || allowOneParam && m.GetParameters().Length == 1)) { found = m; break; }
            return cache[key] = found;
        }

        internal static void Call(object target, string name)
        {
            var m = Find(target.GetType(), name, false);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb && name == "Start") mb.StartCoroutine(routine);
            }
            catch (Exception e) { Log(e); }
        }

        internal static void Send(MonoBehaviour target, string name, object arg)
        {
            var m = Find(target.GetType(), name, true);
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
            try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new[] { arg }, null); }
            catch (Exception e) { Log(e); }
        }

        internal static void Log(Exception e)
        {
            string where = "";
            // Only the first stack-trace line is logged here, while Unity logs the full exception
            // with its trace.
            if (e.StackTrace != null) where = " " + e.StackTrace.Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + where);
        }
    }
}
