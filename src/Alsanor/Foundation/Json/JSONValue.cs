/*
 * JSONValue holds one JSON scalar as a kind tag plus its raw text, with null text only for the
 * Null kind. The Try getters convert that text on demand using invariant culture, so converting
 * never changes the stored text. Booleans read as 1 or 0 and Null converts to nothing. AsInt and
 * ToString build on the getters and give 0 or an empty string when a value does not convert.
 */
using System;
using System.Globalization;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// A string, number, boolean or null. Numbers keep their source text, so ints, longs and
    /// floats read back exactly as they were written.
    /// </summary>
    public sealed class JSONValue : JSONNode
    {
        internal enum Kind
        {
            Null,
            String,
            Number,
            Boolean,
        }

        /// <summary>
        /// Shared instances: FromString returns Null for a null string, and the boolean kind is
        /// recognised only by the exact text "true".
        /// </summary>
        internal static readonly JSONValue Null = new JSONValue(Kind.Null, null);
        internal static readonly JSONValue True = new JSONValue(Kind.Boolean, "true");
        internal static readonly JSONValue False = new JSONValue(Kind.Boolean, "false");

        private readonly Kind _kind;
        private readonly string _text;

        internal JSONValue(Kind kind, string text)
        {
            _kind = kind;
            _text = text;
        }

        internal static JSONValue FromString(string text)
        {
            // A null string becomes the shared Null value rather than a String with no text, so
            // IsNull and ToString treat both alike.
            return text == null ? Null : new JSONValue(Kind.String, text);
        }

        internal static JSONValue FromNumber(string text)
        {
            return new JSONValue(Kind.Number, text);
        }

        internal Kind kind
        {
            get { return _kind; }
        }

        internal string text
        {
            get { return _text; }
        }

        internal override bool IsNull
        {
            get { return _kind == Kind.Null; }
        }

        internal bool TryGetLong(out long result)
        {
            result = 0;
            switch (_kind)
            {
                case Kind.Boolean:
                    result = _text == "true" ? 1 : 0;
                    return true;
                case Kind.Number:
                case Kind.String:
                    // An exact integer parse is tried first, so long values keep every digit
                    // instead of going through double precision.
                    if (long.TryParse(_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                    {
                        return true;
                    }
                    double d;
                    // The fallback accepts decimals and exponents and truncates toward zero: "3.9"
                    // gives 3, "-3.9" gives -3 and "1e3" gives 1000.
                    if (TryGetDouble(out d) && d >= long.MinValue && d <= long.MaxValue)
                    {
                        result = (long)d;
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        internal bool TryGetDouble(out double result)
        {
            result = 0;
            switch (_kind)
            {
                case Kind.Boolean:
                    result = _text == "true" ? 1 : 0;
                    return true;
                case Kind.Number:
                case Kind.String:
                    // NumberStyles.Float allows surrounding whitespace, a sign, a decimal point
                    // and an exponent but no thousands separator, so "2.5e1" gives 25 and "1,000"
                    // fails.
                    return double.TryParse(_text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
                default:
                    return false;
            }
        }

        internal bool TryGetBool(out bool result)
        {
            result = false;
            switch (_kind)
            {
                case Kind.Boolean:
                    result = _text == "true";
                    return true;
                case Kind.Number:
                    double d;
                    if (!TryGetDouble(out d))
                    {
                        return false;
                    }
                    // Any non-zero number is true, so 0.5 counts as true.
                    result = d != 0;
                    return true;
                case Kind.String:
                    // "True" and " false " parse here, case and padding aside; otherwise only
                    // whole numbers count, so the string "0.5" is not a bool.
                    if (bool.TryParse(_text.Trim(), out result))
                    {
                        return true;
                    }
                    long l;
                    if (long.TryParse(_text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                    {
                        result = l != 0;
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// For the Null kind this returns null, unlike ToString.
        /// </summary>
        public override string AsString()
        {
            return _text;
        }

        public override int AsInt()
        {
            long result;
            // Any value that does not convert, Null included, reads as 0.
            return TryGetLong(out result) ? (int)result : 0;
        }

        public override string ToString()
        {
            return _text ?? string.Empty;
        }
    }
}
