// Stand-in for Facebook.MiniJSON: a small JSON reader and writer over plain dictionaries and lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole
        /// numbers as long and other numbers as double. Null or text that is not JSON gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            var reader = new Reader(json);
            try
            {
                object value = reader.ReadValue();
                reader.SkipWhitespace();
                // Any text after the first value makes the whole result null here, whereas
                // MiniJSON returns the first value and ignores what follows it.
                return reader.AtEnd ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Dictionaries become objects (keys as text), lists become arrays; values that are neither
        /// a number, text, bool nor null are written as their text.
        /// </summary>
        public static string Serialize(object obj)
        {
            var builder = new StringBuilder();
            WriteValue(builder, obj);
            return builder.ToString();
        }

        static void WriteValue(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                WriteString(builder, (string)value);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                var dict = (IDictionary)value;
                builder.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    first = false;
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    WriteValue(builder, entry.Value);
                }
                builder.Append('}');
            }
            else if (value is IList)
            {
                builder.Append('[');
                bool first = true;
                foreach (object item in (IList)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    first = false;
                    WriteValue(builder, item);
                }
                builder.Append(']');
            }
            else if (value is char)
            {
                WriteString(builder, value.ToString());
            }
            else if (value is float)
            {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is long || value is short || value is byte || value is sbyte
                || value is uint || value is ulong || value is ushort || value is decimal)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(builder, value.ToString());
            }
        }

        static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        sealed class Reader
        {
            readonly string _json;
            int _pos;

            public Reader(string json)
            {
                _json = json;
            }

            public bool AtEnd
            {
                get { return _pos >= _json.Length; }
            }

            public void SkipWhitespace()
            {
                while (_pos < _json.Length && char.IsWhiteSpace(_json[_pos]))
                {
                    _pos++;
                }
            }

            char Peek()
            {
                SkipWhitespace();
                if (AtEnd)
                {
                    throw new FormatException("unexpected end of JSON");
                }
                return _json[_pos];
            }

            void Expect(char c)
            {
                if (Peek() != c)
                {
                    throw new FormatException("expected '" + c + "' at " + _pos);
                }
                _pos++;
            }

            public object ReadValue()
            {
                char c = Peek();
                switch (c)
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return ReadString();
                    case 't': return ReadLiteral("true", true);
                    case 'f': return ReadLiteral("false", false);
                    case 'n': return ReadLiteral("null", null);
                }
                if (c == '-' || (c >= '0' && c <= '9'))
                {
                    return ReadNumber();
                }
                throw new FormatException("unexpected '" + c + "' at " + _pos);
            }

            Dictionary<string, object> ReadObject()
            {
                var dict = new Dictionary<string, object>();
                Expect('{');
                if (Peek() == '}')
                {
                    _pos++;
                    return dict;
                }
                while (true)
                {
                    if (Peek() != '"')
                    {
                        throw new FormatException("expected a key at " + _pos);
                    }
                    string key = ReadString();
                    Expect(':');
                    dict[key] = ReadValue();
                    char next = Peek();
                    _pos++;
                    if (next == '}')
                    {
                        return dict;
                    }
                    if (next != ',')
                    {
                        throw new FormatException("expected ',' or '}' at " + (_pos - 1));
                    }
                }
            }

            List<object> ReadArray()
            {
                var list = new List<object>();
                Expect('[');
                if (Peek() == ']')
                {
                    _pos++;
                    return list;
                }
                while (true)
                {
                    list.Add(ReadValue());
                    char next = Peek();
                    _pos++;
                    if (next == ']')
                    {
                        return list;
                    }
                    if (next != ',')
                    {
                        throw new FormatException("expected ',' or ']' at " + (_pos - 1));
                    }
                }
            }

            string ReadString()
            {
                Expect('"');
                var builder = new StringBuilder();
                while (true)
                {
                    if (AtEnd)
                    {
                        throw new FormatException("unterminated string");
                    }
                    char c = _json[_pos++];
                    if (c == '"')
                    {
                        return builder.ToString();
                    }
                    if (c != '\\')
                    {
                        builder.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        throw new FormatException("unterminated string");
                    }
                    char escaped = _json[_pos++];
                    switch (escaped)
                    {
                        case '"': builder.Append('"'); break;
                        case '\\': builder.Append('\\'); break;
                        case '/': builder.Append('/'); break;
                        case 'b': builder.Append('\b'); break;
                        case 'f': builder.Append('\f'); break;
                        case 'n': builder.Append('\n'); break;
                        case 'r': builder.Append('\r'); break;
                        case 't': builder.Append('\t'); break;
                        case 'u':
                            int code;
                            if (_pos + 4 > _json.Length
                                || !int.TryParse(_json.Substring(_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                throw new FormatException("bad \\u escape at " + _pos);
                            }
                            builder.Append((char)code);
                            _pos += 4;
                            break;
                        default:
                            throw new FormatException("bad escape at " + _pos);
                    }
                }
            }

            object ReadNumber()
            {
                int start = _pos;
                while (_pos < _json.Length && "+-0123456789.eE".IndexOf(_json[_pos]) >= 0)
                {
                    _pos++;
                }
                string text = _json.Substring(start, _pos - start);
                long whole;
                if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0
                    && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
                {
                    return whole;
                }
                double number;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    throw new FormatException("bad number '" + text + "'");
                }
                return number;
            }

            object ReadLiteral(string word, object value)
            {
                if (string.CompareOrdinal(_json, _pos, word, 0, word.Length) != 0)
                {
                    throw new FormatException("unexpected text at " + _pos);
                }
                _pos += word.Length;
                return value;
            }
        }
    }
}
