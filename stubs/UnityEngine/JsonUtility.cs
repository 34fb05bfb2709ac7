// Stand-in for the Unity engine (UnityEngine): JsonUtility with Unity's serialization rules (public and
// [SerializeField] fields, enums as numbers, lists and arrays, [Serializable] classes); a reference to a
// UnityEngine.Object is written and read as its Resources path. Not Unity's code.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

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
                return string.Empty;
            }
            var json = new StringBuilder();
            WriteObject(json, obj, obj.GetType(), prettyPrint, 0, 0);
            return json.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            object obj = Serialization.CreateInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        // Fields present in the JSON are replaced; the others keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                ReadFields(document.RootElement, objectToOverwrite, 0);
            }
        }

        // ---- Writing ----

        private static void WriteObject(StringBuilder json, object obj, Type type, bool pretty, int indent, int depth)
        {
            FieldInfo[] fields = Serialization.Fields(type);
            json.Append('{');
            if (obj != null && depth <= Serialization.MaxDepth)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    json.Append(i > 0 ? "," : string.Empty);
                    NewLine(json, pretty, indent + 1);
                    json.Append(Quote(fields[i].Name)).Append(pretty ? ": " : ":");
                    WriteValue(json, fields[i].GetValue(obj), fields[i].FieldType, pretty, indent + 1, depth + 1);
                }
                if (fields.Length > 0)
                {
                    NewLine(json, pretty, indent);
                }
            }
            json.Append('}');
        }

        private static void WriteValue(StringBuilder json, object value, Type type, bool pretty, int indent, int depth)
        {
            Type element = Serialization.ElementType(type);
            if (type == typeof(string))
            {
                json.Append(Quote((string)value ?? string.Empty));
            }
            else if (type == typeof(bool))
            {
                json.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                json.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive)
            {
                json.Append(Number(value));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                json.Append(Quote(PathOf((Object)value)));
            }
            else if (element != null)
            {
                var items = (IList)value;
                json.Append('[');
                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        json.Append(i > 0 ? "," : string.Empty);
                        NewLine(json, pretty, indent + 1);
                        WriteValue(json, items[i], element, pretty, indent + 1, depth);
                    }
                    NewLine(json, pretty, indent);
                }
                json.Append(']');
            }
            else
            {
                WriteObject(json, value, type, pretty, indent, depth);
            }
        }

        private static void NewLine(StringBuilder json, bool pretty, int indent)
        {
            if (pretty)
            {
                json.Append('\n').Append(' ', indent * 4);
            }
        }

        private static string PathOf(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return string.Empty;
            }
            string path = obj is Component component ? component.gameObject.m_ResourcePath : obj.m_ResourcePath;
            return path ?? string.Empty;
        }

        private static string Number(object value)
        {
            if (value is float f)
            {
                return f.ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is double d)
            {
                return d.ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string Quote(string text)
        {
            var quoted = new StringBuilder("\"");
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': quoted.Append("\\\""); break;
                    case '\\': quoted.Append("\\\\"); break;
                    case '\n': quoted.Append("\\n"); break;
                    case '\r': quoted.Append("\\r"); break;
                    case '\t': quoted.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            quoted.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            quoted.Append(c);
                        }
                        break;
                }
            }
            return quoted.Append('"').ToString();
        }

        // ---- Reading ----

        private static void ReadFields(JsonElement element, object target, int depth)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo field in Serialization.Fields(target.GetType()))
            {
                if (element.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target), depth + 1));
                }
            }
        }

        private static object ReadValue(JsonElement value, Type type, object existing, int depth)
        {
            JsonValueKind kind = value.ValueKind;
            Type element = Serialization.ElementType(type);
            if (type == typeof(string))
            {
                return kind == JsonValueKind.String ? value.GetString() : kind == JsonValueKind.Null ? existing : value.GetRawText();
            }
            if (type == typeof(bool))
            {
                if (kind == JsonValueKind.True || kind == JsonValueKind.False)
                {
                    return value.GetBoolean();
                }
                return kind == JsonValueKind.Number ? value.GetDouble() != 0 : existing;
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                if (kind != JsonValueKind.Number)
                {
                    return existing;
                }
                object number = value.TryGetInt64(out long whole) ? whole : (object)value.GetDouble();
                if (type.IsEnum)
                {
                    return Enum.ToObject(type, Convert.ToInt64(number));
                }
                return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = kind == JsonValueKind.String ? value.GetString() : null;
                return string.IsNullOrEmpty(path) ? null : Resources.Load(path, type);
            }
            if (element != null)
            {
                if (kind != JsonValueKind.Array)
                {
                    return existing;
                }
                int count = value.GetArrayLength();
                IList result = type.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
                int i = 0;
                foreach (JsonElement item in value.EnumerateArray())
                {
                    object read = ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null, depth);
                    if (type.IsArray)
                    {
                        result[i++] = read;
                    }
                    else
                    {
                        result.Add(read);
                    }
                }
                return result;
            }
            if (kind == JsonValueKind.Null)
            {
                return type.IsValueType ? existing : null;
            }
            if (kind != JsonValueKind.Object || depth > Serialization.MaxDepth)
            {
                return existing;
            }
            object target = existing ?? Serialization.CreateInstance(type);
            ReadFields(value, target, depth);
            return target;
        }
    }
}
