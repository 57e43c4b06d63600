// Stand-in for Unity's JsonUtility: JSON to and from the serializable fields of plain classes, by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
            {
                WriteObject(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            // Creates any T, even a UnityEngine.Object subclass; Unity's FromJson refuses such
            // types with an ArgumentException and builds only plain classes and structs.
            object obj = Activator.CreateInstance(typeof(T), true);
            Populate(Parse(json), obj);
            return (T)obj;
        }

        static JsonObject Parse(string json)
        {
            JsonNode node;
            try
            {
                node = JsonNode.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            return node as JsonObject ?? throw new ArgumentException("JSON must represent an object type.");
        }

        #region Fields

        // Serialized fields, base class first: public or [SerializeField], not readonly or [NonSerialized], of a supported type.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            return chain.SelectMany(t => t.GetFields(flags)).Where(f => !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSupported(f.FieldType));
        }

        static bool IsCustom(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t)
                && (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Assembly == typeof(JsonUtility).Assembly);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || IsCustom(t);
        }

        static bool IsSupported(Type t)
        {
            Type element = ElementType(t);
            return IsPlain(element ?? t);
        }

        #endregion

        #region Write

        static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in Fields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.FieldType, field.GetValue(obj));
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, Type type, object value)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    WriteValue(writer, element, item);
                }
                writer.WriteEndArray();
            }
            else if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else
            {
                WriteObject(writer, value ?? Activator.CreateInstance(type, true));
            }
        }

        #endregion

        #region Read

        // Keys that are missing leave the field as it is; unknown keys are ignored.
        static void Populate(JsonObject json, object obj)
        {
            foreach (FieldInfo field in Fields(obj.GetType()))
            {
                if (json.TryGetPropertyValue(field.Name, out JsonNode node) && node != null)
                {
                    field.SetValue(obj, ReadValue(node, field.FieldType, field.GetValue(obj)));
                }
            }
        }

        static object ReadValue(JsonNode node, Type type, object existing)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                JsonArray array = node.AsArray();
                IList list = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = array[i] == null ? null : ReadValue(array[i], element, null);
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            if (IsCustom(type))
            {
                object obj = existing ?? Activator.CreateInstance(type, true);
                Populate(node.AsObject(), obj);
                return obj;
            }
            JsonElement e = node.GetValue<JsonElement>();
            if (type == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            object raw = e.ValueKind switch
            {
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                JsonValueKind.String => e.GetString(),
                _ => e.TryGetInt64(out long l) ? l : e.GetDouble()
            };
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
