/*
 * Recursive-descent parser that walks the text once with a single cursor, _pos, building
 * JSONObject, JSONArray and JSONValue nodes as it goes. Parse skips a leading byte order mark,
 * reads exactly one value and rejects anything but whitespace after it. Each Parse method starts
 * with _pos on its opening character and leaves it just past the value, which lets ParseObject and
 * ParseArray chain calls. Each failure is a FormatException that Error builds from the current
 * _pos.
 */
using System;
using System.Globalization;
using System.Text;

namespace Alsanor.Foundation.Json
{
    internal sealed class JSONParser
    {
        private readonly string _json;
        private int _pos;

        private JSONParser(string json)
        {
            _json = json;
        }

        public static JSONNode Parse(string json)
        {
            var parser = new JSONParser(json);
            if (json.Length > 0 && json[0] == '\uFEFF')
            {
                parser._pos = 1;
            }
            JSONNode result = parser.ParseValue();
            parser.SkipWhitespace();
            if (parser._pos < json.Length)
            {
                throw parser.Error("unexpected '" + json[parser._pos] + "' after the end of the value");
            }
            return result;
        }

        /// <summary>
        /// Line and column are 1-based and found by rescanning the text up to _pos. Only \n starts
        /// a new line, so a \r counts as a column. The position is the 0-based offset and includes
        /// a skipped byte order mark.
        /// </summary>
        private FormatException Error(string message)
        {
            int line = 1;
            int column = 1;
            for (int i = 0; i < _pos && i < _json.Length; i++)
            {
                if (_json[i] == '\n')
                {
                    line++;
                    column = 1;
                }
                else
                {
                    column++;
                }
            }
            return new FormatException(string.Format("JSON: {0} at position {1} (line {2}, column {3})", message, _pos, line, column));
        }

        private void SkipWhitespace()
        {
            while (_pos < _json.Length)
            {
                char c = _json[_pos];
                // Only the four JSON whitespace characters are skipped. Anything else, such as a
                // non-breaking space, reaches ParseValue and is reported as unexpected.
                if (c != ' ' && c != '\t' && c != '\n' && c != '\r')
                {
                    return;
                }
                _pos++;
            }
        }

        private JSONNode ParseValue()
        {
            SkipWhitespace();
            if (_pos >= _json.Length)
            {
                // Reached for empty input and for a container cut short after a comma; for
                // example, "[1," fails here once the comma has been consumed.
                throw Error("unexpected end of input");
            }
            char c = _json[_pos];
            switch (c)
            {
                case '{':
                    return ParseObject();
                case '[':
                    return ParseArray();
                case '"':
                    return JSONValue.FromString(ParseString());
                case 't':
                    ExpectWord("true");
                    return JSONValue.True;
                case 'f':
                    ExpectWord("false");
                    return JSONValue.False;
                case 'n':
                    ExpectWord("null");
                    return JSONValue.Null;
                default:
                    // A number must start with '-' or a digit, so "+1" and ".5" are rejected as
                    // unexpected characters.
                    if (c == '-' || (c >= '0' && c <= '9'))
                    {
                        return ParseNumber();
                    }
                    throw Error("unexpected '" + c + "'");
            }
        }

        private void ExpectWord(string word)
        {
            // The comparison is ordinal over word.Length characters, so "fals0" fails with
            // expected 'false'.
            if (string.CompareOrdinal(_json, _pos, word, 0, word.Length) != 0)
            {
                throw Error("expected '" + word + "'");
            }
            _pos += word.Length;
        }

        private JSONObject ParseObject()
        {
            var obj = new JSONObject();
            _pos++;
            SkipWhitespace();
            if (_pos < _json.Length && _json[_pos] == '}')
            {
                _pos++;
                return obj;
            }
            while (true)
            {
                // After a comma a key is required, so a trailing comma as in {"a":1,} fails here
                // with expected a key string.
                SkipWhitespace();
                if (_pos >= _json.Length || _json[_pos] != '"')
                {
                    throw Error("expected a key string");
                }
                string key = ParseString();
                SkipWhitespace();
                if (_pos >= _json.Length || _json[_pos] != ':')
                {
                    throw Error("expected ':'");
                }
                _pos++;
                // JSONObject.Add keeps a repeated key at its first position with the later value,
                // so {"a":1,"a":2} reads as a = 2.
                obj.Add(key, ParseValue());
                SkipWhitespace();
                if (_pos >= _json.Length)
                {
                    throw Error("unterminated object");
                }
                char c = _json[_pos++];
                if (c == '}')
                {
                    return obj;
                }
                if (c != ',')
                {
                    // The cursor steps back so the reported position points at the offending
                    // character rather than past it; the array and escape errors do the same.
                    _pos--;
                    throw Error("expected ',' or '}'");
                }
            }
        }

        private JSONArray ParseArray()
        {
            var array = new JSONArray();
            _pos++;
            SkipWhitespace();
            if (_pos < _json.Length && _json[_pos] == ']')
            {
                _pos++;
                return array;
            }
            while (true)
            {
                // A trailing comma as in [1,] sends ']' to ParseValue, which rejects it as
                // unexpected.
                array.Add(ParseValue());
                SkipWhitespace();
                if (_pos >= _json.Length)
                {
                    throw Error("unterminated array");
                }
                char c = _json[_pos++];
                if (c == ']')
                {
                    return array;
                }
                if (c != ',')
                {
                    _pos--;
                    throw Error("expected ',' or ']'");
                }
            }
        }

        private string ParseString()
        {
            // Text without escapes is returned with one Substring. The builder is created only at
            // the first backslash and seeded with everything read so far. Raw control characters
            // are accepted as they are.
            int start = ++_pos;
            StringBuilder sb = null;
            while (_pos < _json.Length)
            {
                char c = _json[_pos];
                if (c == '"')
                {
                    string result = sb == null ? _json.Substring(start, _pos - start) : sb.ToString();
                    _pos++;
                    return result;
                }
                if (c != '\\')
                {
                    if (sb != null)
                    {
                        sb.Append(c);
                    }
                    _pos++;
                    continue;
                }
                if (sb == null)
                {
                    sb = new StringBuilder();
                    sb.Append(_json, start, _pos - start);
                }
                if (++_pos >= _json.Length)
                {
                    // A backslash as the last character leaves no escape to read, so the text ends
                    // as an unterminated string.
                    break;
                }
                char e = _json[_pos++];
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        // Exactly four hex digits are required, with no sign or spaces. Each
                        // escape gives one UTF-16 unit, so a surrogate pair arrives as two
                        // consecutive escapes.
                        if (_pos + 4 > _json.Length || !int.TryParse(_json.Substring(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                        {
                            throw Error("bad \\u escape");
                        }
                        sb.Append((char)code);
                        _pos += 4;
                        break;
                    default:
                        _pos--;
                        throw Error("bad escape '\\" + e + "'");
                }
            }
            throw Error("unterminated string");
        }

        /// <summary>
        /// Checks the number grammar but keeps the text as written, converting nothing. For
        /// example, -1.5e+3 passes through sign, digits, fraction, exponent sign and digits and is
        /// stored as "-1.5e+3", while "1." fails after the dot.
        /// </summary>
        private JSONValue ParseNumber()
        {
            int start = _pos;
            if (_json[_pos] == '-')
            {
                _pos++;
            }
            if (!SkipDigits())
            {
                throw Error("expected a digit");
            }
            if (_pos < _json.Length && _json[_pos] == '.')
            {
                _pos++;
                if (!SkipDigits())
                {
                    throw Error("expected a digit after '.'");
                }
            }
            if (_pos < _json.Length && (_json[_pos] == 'e' || _json[_pos] == 'E'))
            {
                _pos++;
                if (_pos < _json.Length && (_json[_pos] == '+' || _json[_pos] == '-'))
                {
                    _pos++;
                }
                if (!SkipDigits())
                {
                    throw Error("expected a digit in the exponent");
                }
            }
            return JSONValue.FromNumber(_json.Substring(start, _pos - start));
        }

        private bool SkipDigits()
        {
            int start = _pos;
            while (_pos < _json.Length && _json[_pos] >= '0' && _json[_pos] <= '9')
            {
                _pos++;
            }
            // True only when at least one digit was consumed, which is how each part of a number
            // demands a digit.
            return _pos > start;
        }
    }
}
