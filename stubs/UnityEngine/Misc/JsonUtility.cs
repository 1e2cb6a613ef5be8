// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON of an object's serialized fields (public or [SerializeField]), via System.Text.Json.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions compact = CreateOptions(false);
        private static readonly JsonSerializerOptions pretty = CreateOptions(true);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        private static JsonSerializerOptions CreateOptions(bool indented) => new JsonSerializerOptions
        {
            WriteIndented = indented,
            IndentSize = 4,
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } },
        };

        // Unity's serializer rule: fields only (public or [SerializeField], not [NonSerialized]), no delegates, no engine objects.
        private static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            // Any class reached, nested or not, is written field by field here, whereas Unity's
            // JsonUtility writes a nested custom class only if it is marked [Serializable].
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (var type = info.Type; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    // Fields holding engine objects are left out here, whereas Unity's JsonUtility
                    // writes such references as instance IDs.
                    if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(Object).IsAssignableFrom(field.FieldType)) continue;
                    var property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = field.GetValue;
                    info.Properties.Add(property);
                }
            }
        }
    }
}
