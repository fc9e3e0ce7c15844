/*
 * Reads and writes JSON text. Deserialize hands the text to JSONParser and, for a typed result,
 * passes the tree on to JSONMapper. Serialize goes the other way: JSONMapper.ToNode first turns
 * the value into a node tree, which Write then walks recursively. Output is compact unless pretty
 * is set; in that case every array element and object member starts on its own line, indented once
 * per nesting level.
 */
using System;
using System.Text;

namespace Alsanor.Foundation.Json
{
    public static class JSON
    {
        /// <summary>
        /// Each CreateObjectAsNode call returns a new, empty JSONObject.
        /// </summary>
        public static readonly JSONFactory Factory = new JSONFactory();

        /// <summary>
        /// Null, empty or blank text gives null; malformed text throws a FormatException naming
        /// the position.
        /// </summary>
        public static JSONNode Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json) || json.Trim().Length == 0)
            {
                return null;
            }
            return JSONParser.Parse(json);
        }

        /// <summary>
        /// Null, empty or blank text, and the literal null, give default(T).
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return (T)JSONMapper.ToObject(Deserialize(json), typeof(T));
        }

        public static string Serialize(object value, bool pretty = false, int indentSize = 1, char indentChar = '\t')
        {
            var sb = new StringBuilder();
            // A null indent means compact output, and both NewLine and the key separator check it.
            // With the defaults, pretty output indents by one tab per level, so {"a":[1]} becomes
            // {, newline, tab "a": [, newline, two tabs 1, newline, tab ], newline, }.
            Write(sb, JSONMapper.ToNode(value), pretty ? new string(indentChar, indentSize) : null, 0);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, JSONNode node, string indent, int depth)
        {
            var value = node as JSONValue;
            if (value != null)
            {
                // Strings are escaped and quoted, and the null kind is written as null. Every
                // other kind is written as its stored text, unchanged.
                switch (value.kind)
                {
                    case JSONValue.Kind.String:
                        WriteString(sb, value.text);
                        break;
                    case JSONValue.Kind.Null:
                        sb.Append("null");
                        break;
                    default:
                        sb.Append(value.text);
                        break;
                }
                return;
            }
            var array = node as JSONArray;
            if (array != null)
            {
                sb.Append('[');
                for (int i = 0; i < array.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    NewLine(sb, indent, depth + 1);
                    Write(sb, array[i], indent, depth + 1);
                }
                // An empty array gets no line break inside, so it writes as [] even in pretty
                // mode; the object branch does the same for {} through first.
                if (array.Count > 0)
                {
                    NewLine(sb, indent, depth);
                }
                sb.Append(']');
                return;
            }
            // Any node that is neither a value nor an array must be a JSONObject; otherwise the
            // cast throws InvalidCastException.
            var obj = (JSONObject)node;
            sb.Append('{');
            bool first = true;
            foreach (string key in obj.Keys)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                NewLine(sb, indent, depth + 1);
                WriteString(sb, key);
                sb.Append(indent != null ? ": " : ":");
                Write(sb, obj.Lookup(key), indent, depth + 1);
            }
            if (!first)
            {
                NewLine(sb, indent, depth);
            }
            sb.Append('}');
        }

        private static void NewLine(StringBuilder sb, string indent, int depth)
        {
            if (indent == null)
            {
                return;
            }
            sb.Append('\n');
            for (int i = 0; i < depth; i++)
            {
                sb.Append(indent);
            }
        }

        private static void WriteString(StringBuilder sb, string text)
        {
            sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public sealed class JSONFactory
    {
        public JSONNode CreateObjectAsNode()
        {
            return new JSONObject();
        }
    }
}
