// Stand-in for the Unity engine's player loop: scene load, lifecycle callbacks in Unity's order, frames, coroutines, destroys.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly HashSet<Object> dying = new HashSet<Object>();
        static bool loading;
        static long nextOrder;

        internal static void Register(GameObject g) => objects.Add(g);

        internal static void Register(Component c)
        {
            c.order = nextOrder++;
            components.Add(c);
        }

        public static void BeginSceneLoad() => loading = true;

        public static void EndSceneLoad()
        {
            loading = false;
            foreach (var c in components.ToArray()) Refresh(c);
        }

        public static void MarkAsPrefab(GameObject root)
        {
            root.isPrefab = true;
            RefreshTree(root);
        }

        public static void RunFrame()
        {
            Time.BeginFrame();
            StartPass();
            // Frame and fixed step are both 1/60 s, so this runs exactly one fixed step per frame;
            // in Unity the count varies with real frame time, at 0.02 s steps by default.
            while (Time.NextFixedStep())
            {
                Time.inFixedStep = true;
                Tick("FixedUpdate");
                try { Physics2D.StepSimulation(Time.fixedDeltaTime); }
                catch (Exception e) { Callbacks.Log(e); }
                Time.inFixedStep = false;
            }
            StartPass();
            Tick("Update");
            RunCoroutines();
            Tick("LateUpdate");
            RunDestroys();
            HostInput.EndFrame();
        }

        public static IEnumerable<T> ActiveComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T t && !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabledValue)) list.Add(t);
            return list;
        }

        public static void Reset()
        {
            loading = false;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentValue is null) DestroyNow(g);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            dying.Clear();
            nextOrder = 0;
            Resources.Clear();
            Time.Reset();
            HostInput.Reset();
            Application.ResetState();
            LocalizationSettings.ResetState();
            RenderTexture.active = null;
            Random.ResetState();
            Screen.ResetState();
        }

        internal static void Refresh(Component c)
        {
            if (loading || c.destroyed || !(c is MonoBehaviour mb)) return;
            var go = c.go;
            if (!mb.awoken)
            {
                if (!go.activeInHierarchy) return;
                mb.awoken = true;
                Callbacks.Call(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool should = go.activeInHierarchy && mb.enabledValue;
            if (should && !mb.live) { mb.live = true; Callbacks.Call(mb, "OnEnable"); }
            else if (!should && mb.live) { mb.live = false; Callbacks.Call(mb, "OnDisable"); }
            if (!go.activeInHierarchy) StopCoroutines(mb);
        }

        internal static void RefreshTree(GameObject g)
        {
            if (loading) return;
            var list = new List<Component>();
            CollectTree(g, list, null);
            foreach (var c in list) Refresh(c);
        }

        static void CollectTree(GameObject g, List<Component> comps, List<GameObject> gos)
        {
            gos?.Add(g);
            comps.AddRange(g.components);
            foreach (var child in g.transform.children) CollectTree(child.gameObject, comps, gos);
        }

        static void StartPass()
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Callbacks.Call(mb, "Start");
                }
        }

        static void Tick(string callback)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.live && mb.started && !mb.destroyed) Callbacks.Call(mb, callback);
        }

        internal static void AddCoroutine(Coroutine co) => coroutines.Add(co);

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (ReferenceEquals(co.owner, owner)) co.Stop();
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.Stop();
                else if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void QueueDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.timeD + t));

        static void RunDestroys()
        {
            var due = pendingDestroy.FindAll(p => p.at <= Time.timeD + 1e-6);
            pendingDestroy.RemoveAll(p => p.at <= Time.timeD + 1e-6);
            foreach (var p in due) if (p.obj) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!dying.Add(obj)) return;
            var comps = new List<Component>();
            var gos = new List<GameObject>();
            if (obj is GameObject g) CollectTree(g, comps, gos);
            else if (obj is Component c && !(c is Transform)) comps.Add(c);
            else if (!(obj is Component)) obj.destroyed = true;
            foreach (var c in comps)
                if (c is MonoBehaviour mb && mb.live) { mb.live = false; Callbacks.Call(mb, "OnDisable"); }
            foreach (var c in comps)
                if (c is MonoBehaviour mb && mb.awoken) Callbacks.Call(mb, "OnDestroy");
            foreach (var c in comps)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            foreach (var go in gos)
            {
                go.destroyed = true;
                objects.Remove(go);
            }
            if (obj is GameObject root) root.transform.parentValue?.children.Remove(root.transform);
            components.RemoveAll(c => c.destroyed);
            dying.Remove(obj);
        }

        internal static IEnumerable<T> FindAll<T>(bool includeInactive) where T : Object
        {
            if (typeof(T).IsAssignableFrom(typeof(GameObject)))
            {
                foreach (var g in objects.ToArray())
                    if (g is T t && !g.destroyed && !InPrefab(g) && (includeInactive || g.activeInHierarchy)) yield return t;
                if (typeof(T) == typeof(GameObject)) yield break;
            }
            foreach (var c in components.ToArray())
                if (c is T t && !c.destroyed && !InPrefab(c.go) && (includeInactive || c.go.activeInHierarchy)) yield return t;
        }

        static bool InPrefab(GameObject g) => g.transform.root.gameObject.isPrefab;
    }
}
