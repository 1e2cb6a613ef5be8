// Stand-in for UnityEngine.GameObject (Unity engine): a named, activatable holder of components in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool activeValue = true;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.Register(this);
            transform = (Transform)Attach(typeof(Transform));
        }

        public bool activeSelf => activeValue;

        public bool activeInHierarchy => activeValue && !destroyed && (transform.parent is Transform p ? p.gameObject.activeInHierarchy : !isPrefab);

        internal bool activeInTree => activeValue && (transform.parent == null || transform.parent.gameObject.activeInTree);

        public void SetActive(bool value)
        {
            if (activeValue == value) return;
            activeValue = value;
            EngineLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = Attach(type);
            EngineLoop.Refresh(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            if (type == typeof(RectTransform) && transform != null && !(transform is RectTransform)) return ReplaceTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            EngineLoop.Register(c);
            SerializerRules.FillEmpty(c);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform { go = this };
            rt.CopyFrom(old);
            components[components.IndexOf(old)] = rt;
            EngineLoop.Register(rt);
            old.destroyed = true;
            transform = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInTree) return;
            foreach (var c in g.components) if (c is T t) list.Add(t);
            foreach (var child in g.transform.children) Collect(child.gameObject, includeInactive, list);
        }

        internal void SendMessageToScripts(string methodName, object arg)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Callbacks.Send(mb, methodName, arg);
        }
    }
}
