// Stand-in for Unity's serializer rules (Unity engine): which fields are serialized, and empty values for null lists, arrays, events, strings, [Serializable] classes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializerRules
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly StubAssembly = typeof(Object).Assembly;

        internal static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object);

        internal static IEnumerable<FieldInfo> InstanceFields(Type type)
        {
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Flags)) yield return f;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.IsPublic) return true;
            foreach (var a in f.GetCustomAttributesData())
                if (a.AttributeType.Name == "SerializeField" || a.AttributeType.Name == "SerializeFieldAttribute") return true;
            return false;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serialized.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            foreach (var f in InstanceFields(type)) if (IsSerialized(f)) list.Add(f);
            return serialized[type] = list.ToArray();
        }

        internal static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        internal static bool IsPlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System") && !t.IsArray && t != typeof(string);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void FillEmpty(object target) => FillEmpty(target, 0);

        static void FillEmpty(object target, int depth)
        {
            // Filling stops below nesting depth 7 here, whereas Unity's serializer goes ten levels
            // deep.
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == StubAssembly) continue;
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t) || IsUnityEvent(t) && !t.IsAbstract || IsPlainSerializable(t)) value = NewInstance(t);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsPlainSerializable(t)) FillEmpty(value, depth + 1);
            }
        }
    }
}
