// Stand-in for UnityEngine.Component (Unity engine): a part attached to a GameObject.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal long order;
        internal bool awoken, live, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }
}
