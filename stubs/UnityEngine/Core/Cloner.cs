// Stand-in for UnityEngine.Object.Instantiate (Unity engine): deep copy of an object tree, references inside it pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> copyFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> structFields = new Dictionary<Type, FieldInfo[]>();

        internal static T Clone<T>(T original, Transform parent, bool setWorld, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var source = original is GameObject g ? g : (original as Component)?.gameObject;
            if (source == null)
            {
                var asset = (Object)SerializerRules.NewInstance(original.GetType());
                CopyFields(original, asset, map, 0);
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            var root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            var t = root.transform;
            if (parent != null) { t.parentValue = parent; parent.children.Add(t); }
            if (setWorld) { t.position = position; t.rotation = rotation; }
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform) || pair.Key is RectTransform) CopyFields(pair.Key, pair.Value, map, 0);
            foreach (var pair in map) if (pair.Value is Component c) SerializerRules.FillEmpty(c);
            EngineLoop.RefreshTree(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { layer = src.layer };
            dst.activeValue = src.activeValue;
            map[src] = dst;
            if (src.transform is RectTransform) dst.Attach(typeof(RectTransform));
            var st = src.transform;
            var dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = dst.Attach(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
                map[c] = nc;
            }
            foreach (var child in st.children)
            {
                var ct = CopyTree(child.gameObject, map).transform;
                ct.parentValue = dt;
                dt.children.Add(ct);
            }
            return dst;
        }

        static FieldInfo[] FieldsToCopy(Type type)
        {
            if (copyFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            foreach (var f in SerializerRules.InstanceFields(type))
            {
                if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (f.DeclaringType.Assembly == SerializerRules.StubAssembly || SerializerRules.IsSerialized(f) && UnitySerializable(f.FieldType)) list.Add(f);
            }
            return copyFields[type] = list.ToArray();
        }

        static bool UnitySerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || SerializerRules.IsUnityEvent(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && UnitySerializable(t.GetElementType());
            if (SerializerRules.IsList(t)) return UnitySerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == SerializerRules.StubAssembly || t.IsDefined(typeof(SerializableAttribute), false);
            return SerializerRules.IsPlainSerializable(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in FieldsToCopy(src.GetType()))
            {
                object v = f.GetValue(src);
                Type vt = v?.GetType();
                if (vt != null && vt.Namespace == "System.Collections.Generic" && !SerializerRules.IsList(vt) && !(v is IDictionary)) continue;
                f.SetValue(dst, CopyValue(v, map, depth + 1));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 10) return v;
            // The copy gets a new, empty event here, whereas Unity's Instantiate copies the
            // event's serialized persistent listeners into the clone.
            if (SerializerRules.IsUnityEvent(t)) return SerializerRules.NewInstance(t);
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (SerializerRules.IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary d)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (t.IsValueType)
            {
                var fields = StructFields(t);
                if (fields.Length == 0) return v;
                foreach (var f in fields) f.SetValue(v, CopyValue(f.GetValue(v), map, depth + 1));
                return v;
            }
            if (!SerializerRules.IsPlainSerializable(t)) return v;
            var copy = SerializerRules.NewInstance(t);
            CopyFields(v, copy, map, depth);
            return copy;
        }

        static FieldInfo[] StructFields(Type t)
        {
            if (structFields.TryGetValue(t, out var fields)) return fields;
            var list = new List<FieldInfo>();
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) list.Add(f);
            return structFields[t] = list.ToArray();
        }
    }
}
