// Stand-in for UnityEngine.Object (Unity engine): base of engine objects, Unity's null rules, Instantiate, Destroy, Find.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => (destroyed ? "null" : name) + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj) EngineLoop.QueueDestroy(obj, t);
        }

        /// <summary>
        /// This does nothing here, whereas in Unity the target's root GameObject is kept when a new
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindAnyObjectByType<T>() where T : Object
        {
            foreach (var o in EngineLoop.FindAll<T>(false)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => new List<T>(EngineLoop.FindAll<T>(includeInactive)).ToArray();
    }
}
