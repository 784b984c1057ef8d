// Stand-in for Unity's UnityEngine.JsonUtility: JSON with Unity's serializer rules, over System.Text.Json.
// Saved: public fields and [SerializeField] non-public fields (not static, const, readonly or [NonSerialized]),
// of primitive, string, enum (as its number), [Serializable] class/struct (nested, null classes written as
// default objects, null strings as "", null lists as []), and T[] / List<T> of those. Properties, dictionaries,
// other framework types and references to engine objects are not saved.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Turns objects into JSON text and back by reflection, following the field rules in the
    /// comment above. ToJson walks SavedFields recursively through WriteObject and WriteValue.
    /// FromJson and FromJsonOverwrite parse into a JsonDocument and fill fields through ReadObject
    /// and TryReadValue. The saved-field list of each type is cached per type, and nested class
    /// fields deeper than MaxDepth are left out.
    /// </summary>
    public static class JsonUtility
    {
        // Unity stops following nested objects after this many levels.
        private const int MaxDepth = 10;

        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            Type type = obj.GetType();
            if (!IsObjectType(type) && !IsEngineObject(type))
            {
                return "{}";
            }
            JsonWriterOptions options = new JsonWriterOptions
            {
                Indented = prettyPrint,
                IndentSize = 4,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            };
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    WriteObject(writer, obj, type, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (IsEngineObject(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            object target = CreateInstance(type);
            using (JsonDocument doc = Parse(json))
            {
                if (doc.RootElement.ValueKind == JsonValueKind.Object)
                {
                    target = ReadObject(doc.RootElement, target, type);
                }
            }
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            Type type = objectToOverwrite.GetType();
            if (type.IsValueType)
            {
                throw new ArgumentException("Cannot overwrite a value type: pass a class or an engine object.");
            }
            using (JsonDocument doc = Parse(json))
            {
                if (doc.RootElement.ValueKind == JsonValueKind.Object)
                {
                    ReadObject(doc.RootElement, objectToOverwrite, type);
                }
            }
        }

        private static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json, new JsonDocumentOptions
                {
                    AllowTrailingCommas = true,
                    CommentHandling = JsonCommentHandling.Skip,
                });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // ---------- which fields and types are saved ----------

        private static bool IsEngineObject(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.FullName == "UnityEngine.Object")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsFrameworkType(Type type)
        {
            return type.Assembly == typeof(object).Assembly || (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        private static bool IsPrimitive(Type type)
        {
            return type.IsPrimitive || type == typeof(string) || type.IsEnum;
        }

        /// <summary>A [Serializable] class or struct of the game or its libraries (written as a JSON object).</summary>
        private static bool IsObjectType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray || type.IsAbstract || type.IsInterface)
            {
                return false;
            }
            if (IsFrameworkType(type) || IsEngineObject(type) || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            return type.GetCustomAttribute<SerializableAttribute>(false) != null;
        }

        private static Type ListElementType(Type type)
        {
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        private static bool IsSavedElementType(Type type)
        {
            return IsPrimitive(type) || IsObjectType(type);
        }

        private static bool IsSavedFieldType(Type type)
        {
            if (IsSavedElementType(type))
            {
                return true;
            }
            Type element = ListElementType(type);
            return element != null && IsSavedElementType(element);
        }

        private static FieldInfo[] SavedFields(Type type)
        {
            return fieldCache.GetOrAdd(type, t =>
            {
                // Base class fields first, as Unity orders them.
                List<Type> chain = new List<Type>();
                for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
                {
                    if (IsEngineObject(c) && c.Namespace != null && c.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal))
                    {
                        break;
                    }
                    chain.Insert(0, c);
                }
                List<FieldInfo> result = new List<FieldInfo>();
                foreach (Type c in chain)
                {
                    foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.GetCustomAttribute<NonSerializedAttribute>() != null)
                        {
                            continue;
                        }
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        {
                            continue;
                        }
                        // A field that refers to an engine object fails this test and is left out
                        // entirely, whereas Unity's JsonUtility writes such a reference as an
                        // object holding its instanceID.
                        if (!IsSavedFieldType(f.FieldType))
                        {
                            continue;
                        }
                        result.Add(f);
                    }
                }
                return result.ToArray();
            });
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return ctor.Invoke(null);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---------- writing ----------

        private static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo f in SavedFields(type))
            {
                Type ft = f.FieldType;
                if (IsObjectType(ft) && !ft.IsValueType && depth >= MaxDepth)
                {
                    continue;
                }
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), ft, depth + 1);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? string.Empty);
                return;
            }
            if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                return;
            }
            if (type.IsPrimitive)
            {
                WritePrimitive(writer, value);
                return;
            }
            Type element = ListElementType(type);
            if (element != null)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        if (IsObjectType(element) && !element.IsValueType && depth >= MaxDepth)
                        {
                            break;
                        }
                        WriteValue(writer, item, element, depth);
                    }
                }
                writer.WriteEndArray();
                return;
            }
            // A serializable class or struct; a null class is written as a default one.
            object obj = value ?? CreateInstance(type);
            WriteObject(writer, obj, type, depth);
        }

        private static void WritePrimitive(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case bool b:
                    writer.WriteBooleanValue(b);
                    break;
                case float f:
                    if (float.IsNaN(f) || float.IsInfinity(f))
                    {
                        writer.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        writer.WriteNumberValue(f);
                    }
                    break;
                case double d:
                    if (double.IsNaN(d) || double.IsInfinity(d))
                    {
                        writer.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        writer.WriteNumberValue(d);
                    }
                    break;
                case char c:
                    writer.WriteNumberValue((int)c);
                    break;
                case ulong ul:
                    writer.WriteNumberValue(ul);
                    break;
                default:
                    writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        // ---------- reading ----------

        /// <summary>Fills the saved fields found in the JSON object; returns the (possibly boxed) object.</summary>
        private static object ReadObject(JsonElement json, object target, Type type)
        {
            foreach (FieldInfo f in SavedFields(type))
            {
                JsonElement value;
                if (!TryGetProperty(json, f, out value))
                {
                    continue;
                }
                object current = f.GetValue(target);
                object read;
                if (TryReadValue(value, f.FieldType, current, out read))
                {
                    f.SetValue(target, read);
                }
            }
            return target;
        }

        private static bool TryGetProperty(JsonElement json, FieldInfo f, out JsonElement value)
        {
            if (json.TryGetProperty(f.Name, out value))
            {
                return true;
            }
            foreach (FormerlySerializedAsAttribute old in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
            {
                if (old.oldName != null && json.TryGetProperty(old.oldName, out value))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool TryReadValue(JsonElement json, Type type, object current, out object result)
        {
            result = null;
            if (type == typeof(string))
            {
                switch (json.ValueKind)
                {
                    case JsonValueKind.String:
                        result = json.GetString();
                        return true;
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        result = json.GetRawText();
                        return true;
                    default:
                        return false;
                }
            }
            if (type.IsEnum)
            {
                if (json.ValueKind == JsonValueKind.String)
                {
                    object parsed;
                    if (Enum.TryParse(type, json.GetString(), true, out parsed))
                    {
                        result = parsed;
                        return true;
                    }
                    return false;
                }
                object number;
                if (TryReadPrimitive(json, Enum.GetUnderlyingType(type), out number))
                {
                    result = Enum.ToObject(type, number);
                    return true;
                }
                return false;
            }
            if (type.IsPrimitive)
            {
                return TryReadPrimitive(json, type, out result);
            }
            Type element = ListElementType(type);
            if (element != null)
            {
                if (json.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in json.EnumerateArray())
                {
                    object read;
                    if (!TryReadValue(item, element, null, out read))
                    {
                        read = IsObjectType(element) ? CreateInstance(element) : DefaultOf(element);
                    }
                    list.Add(read);
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    result = array;
                }
                else
                {
                    result = list;
                }
                return true;
            }
            if (json.ValueKind != JsonValueKind.Object)
            {
                return false;
            }
            // Structs are read into their current value; an existing nested class is filled in place.
            object target = current ?? CreateInstance(type);
            result = ReadObject(json, target, type);
            return true;
        }

        private static object DefaultOf(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private static bool TryReadPrimitive(JsonElement json, Type type, out object result)
        {
            result = null;
            try
            {
                if (type == typeof(bool))
                {
                    if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
                    {
                        result = json.GetBoolean();
                        return true;
                    }
                    if (json.ValueKind == JsonValueKind.Number)
                    {
                        result = json.GetDouble() != 0.0;
                        return true;
                    }
                    if (json.ValueKind == JsonValueKind.String)
                    {
                        bool b;
                        if (bool.TryParse(json.GetString(), out b))
                        {
                            result = b;
                            return true;
                        }
                    }
                    return false;
                }
                double d;
                if (json.ValueKind == JsonValueKind.Number)
                {
                    if (type == typeof(long))
                    {
                        long l;
                        if (json.TryGetInt64(out l))
                        {
                            result = l;
                            return true;
                        }
                    }
                    if (type == typeof(ulong))
                    {
                        ulong ul;
                        if (json.TryGetUInt64(out ul))
                        {
                            result = ul;
                            return true;
                        }
                    }
                    if (type == typeof(decimal))
                    {
                        result = json.GetDecimal();
                        return true;
                    }
                    d = json.GetDouble();
                }
                else if (json.ValueKind == JsonValueKind.String)
                {
                    if (!double.TryParse(json.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        return false;
                    }
                }
                else if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
                {
                    d = json.GetBoolean() ? 1.0 : 0.0;
                }
                else
                {
                    return false;
                }
                if (type == typeof(double))
                {
                    result = d;
                }
                else if (type == typeof(float))
                {
                    result = (float)d;
                }
                else if (type == typeof(char))
                {
                    result = (char)(int)d;
                }
                else
                {
                    // Whole-number fields take the integer part of a fractional value.
                    result = Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
                }
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }
    }
}
