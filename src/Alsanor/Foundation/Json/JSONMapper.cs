/*
 * ToNode and ToObject are the two directions, and JSON.Serialize and JSON.Deserialize<T> call into
 * them. Each is a chain of type tests tried in a fixed order and applied recursively to members
 * and elements. ToObject deals first with null and node targets, then scalars, then arrays,
 * dictionaries and other collections, and last plain objects through ToPlainObject. A node that
 * does not fit the requested shape throws a FormatException from CannotConvert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// Turns objects into nodes and back: dictionaries become objects (keys written with the
    /// invariant culture), other collections arrays, enums their number, and plain classes and
    /// structs an object of their public fields and public properties that have a setter.
    /// </summary>
    internal static class JSONMapper
    {
        private const BindingFlags MEMBER_FLAGS = BindingFlags.Public | BindingFlags.Instance;

        public static JSONNode ToNode(object value)
        {
            if (value == null)
            {
                return JSONValue.Null;
            }
            // A node is returned as it is rather than rebuilt. This matters because JSONArray is
            // itself IEnumerable and would otherwise be copied element by element.
            var node = value as JSONNode;
            if (node != null)
            {
                return node;
            }
            // Strings are caught here because string is also IEnumerable and would otherwise
            // become an array of characters.
            var text = value as string;
            if (text != null)
            {
                return JSONValue.FromString(text);
            }
            // bool and char are tested before IsPrimitive because both count as primitive types.
            // They must come out as true/false and a one-character string, not through
            // FormatNumber.
            if (value is bool)
            {
                return (bool)value ? JSONValue.True : JSONValue.False;
            }
            if (value is char)
            {
                return JSONValue.FromString(value.ToString());
            }
            if (value is DateTime)
            {
                return JSONValue.FromString(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            }
            Type type = value.GetType();
            if (type.IsEnum)
            {
                // Enums are converted to their underlying integer type first, so a member with
                // value 2 is written as 2, not by name.
                return JSONValue.FromNumber(FormatNumber(Convert.ChangeType(value, Enum.GetUnderlyingType(type))));
            }
            if (type.IsPrimitive || value is decimal)
            {
                return JSONValue.FromNumber(FormatNumber(value));
            }
            // Dictionaries are tested before the general IEnumerable case because enumerating one
            // yields DictionaryEntry items. Those would otherwise become an array of objects with
            // Key and Value members.
            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var obj = new JSONObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    obj.Add(KeyToString(entry.Key), ToNode(entry.Value));
                }
                return obj;
            }
            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                var array = new JSONArray();
                foreach (object item in enumerable)
                {
                    array.Add(ToNode(item));
                }
                return array;
            }
            var members = new JSONObject();
            foreach (FieldInfo field in type.GetFields(MEMBER_FLAGS))
            {
                members.Add(field.Name, ToNode(field.GetValue(value)));
            }
            foreach (PropertyInfo property in type.GetProperties(MEMBER_FLAGS))
            {
                if (IsMappedProperty(property))
                {
                    members.Add(property.Name, ToNode(property.GetValue(value, null)));
                }
            }
            return members;
        }

        public static object ToObject(JSONNode node, Type type)
        {
            // A missing or JSON null node gives the default for non-nullable value types, for
            // example 0 for int. Reference types and Nullable types such as int? get null.
            if (node == null || node.IsNull)
            {
                return (type.IsValueType && Nullable.GetUnderlyingType(type) == null) ? Activator.CreateInstance(type) : null;
            }
            // When a node type or object is requested, the tree is handed back without conversion.
            // A node of the wrong kind, such as an object node asked for as JSONArray, yields null
            // instead of throwing.
            if (typeof(JSONNode).IsAssignableFrom(type) || type == typeof(object))
            {
                return type.IsInstanceOfType(node) ? node : null;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
            {
                return node.AsString();
            }
            var value = node as JSONValue;
            if (type.IsEnum)
            {
                // A string value is read as an enum name, ignoring case; any other node is read as
                // a long and converted to the enum.
                if (value != null && value.kind == JSONValue.Kind.String)
                {
                    return Enum.Parse(type, value.text, true);
                }
                return Enum.ToObject(type, ToNumber(node, typeof(long)));
            }
            if (type == typeof(bool))
            {
                bool b;
                if (value == null || !value.TryGetBool(out b))
                {
                    throw CannotConvert(node, type);
                }
                return b;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return ToNumber(node, type);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(node.AsString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type.IsArray)
            {
                JSONArray items = AsArray(node, type);
                Type elementType = type.GetElementType();
                Array result = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    result.SetValue(ToObject(items[i], elementType), i);
                }
                return result;
            }
            // IDictionary<,> is looked for before IEnumerable<> because every generic dictionary
            // is also an enumerable of pairs. An interface target is filled as a Dictionary. A
            // concrete target is created through its parameterless constructor, which may be
            // non-public, and must also implement the non-generic IDictionary for the cast below.
            Type dictionaryType = FindGeneric(type, typeof(IDictionary<,>));
            if (dictionaryType != null)
            {
                var members = node as JSONObject;
                if (members == null)
                {
                    throw CannotConvert(node, type);
                }
                Type[] args = dictionaryType.GetGenericArguments();
                Type concrete = type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : type;
                var result = (IDictionary)Activator.CreateInstance(concrete, true);
                foreach (string key in members.Keys)
                {
                    // Each key text is converted to the key type by KeyFromString, and each value
                    // is converted to the value type recursively.
                    result[KeyFromString(key, args[0])] = ToObject(members.Lookup(key), args[1]);
                }
                return result;
            }
            Type collectionType = FindGeneric(type, typeof(IEnumerable<>));
            if (collectionType != null)
            {
                JSONArray items = AsArray(node, type);
                Type elementType = collectionType.GetGenericArguments()[0];
                // An interface target such as IList<T> is filled as a List<T>. Elements are added
                // through a public Add method taking the element type, found by reflection, and
                // one argument array is reused for every call.
                Type concrete = type.IsInterface ? typeof(List<>).MakeGenericType(elementType) : type;
                object result = Activator.CreateInstance(concrete, true);
                MethodInfo add = concrete.GetMethod("Add", new[] { elementType });
                var arguments = new object[1];
                foreach (JSONNode item in items)
                {
                    arguments[0] = ToObject(item, elementType);
                    add.Invoke(result, arguments);
                }
                return result;
            }
            return ToPlainObject(node, type);
        }

        private static object ToPlainObject(JSONNode node, Type type)
        {
            var members = node as JSONObject;
            if (members == null)
            {
                throw CannotConvert(node, type);
            }
            // The parameterless constructor may be non-public. Only members whose name appears in
            // the node, matched case-sensitively, are assigned, and the rest keep their
            // constructor values. A member present as JSON null gets its type's default.
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in type.GetFields(MEMBER_FLAGS))
            {
                JSONNode member = members.Lookup(field.Name);
                if (member != null)
                {
                    field.SetValue(result, ToObject(member, field.FieldType));
                }
            }
            foreach (PropertyInfo property in type.GetProperties(MEMBER_FLAGS))
            {
                JSONNode member = members.Lookup(property.Name);
                if (member != null && IsMappedProperty(property))
                {
                    property.SetValue(result, ToObject(member, property.PropertyType), null);
                }
            }
            return result;
        }

        /// <summary>
        /// A property needs a public getter, a setter that may be private, and no index parameters.
        /// A property with a private setter is therefore both written and read back, while a
        /// get-only one is skipped.
        /// </summary>
        private static bool IsMappedProperty(PropertyInfo property)
        {
            return property.CanRead && property.CanWrite && property.GetGetMethod() != null
                && property.GetSetMethod(true) != null && property.GetIndexParameters().Length == 0;
        }

        private static JSONArray AsArray(JSONNode node, Type type)
        {
            var items = node as JSONArray;
            if (items == null)
            {
                throw CannotConvert(node, type);
            }
            return items;
        }

        /// <summary>
        /// The type itself is checked first and then its interfaces, and the first match is
        /// returned; for example, List&lt;int&gt; searched for IEnumerable&lt;&gt; yields
        /// IEnumerable&lt;int&gt;.
        /// </summary>
        private static Type FindGeneric(Type type, Type definition)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
            {
                return type;
            }
            foreach (Type face in type.GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == definition)
                {
                    return face;
                }
            }
            return null;
        }

        private static object ToNumber(JSONNode node, Type type)
        {
            var value = node as JSONValue;
            if (value == null)
            {
                throw CannotConvert(node, type);
            }
            // float and double are read through double. decimal and ulong are parsed straight from
            // the text, so a value such as 18446744073709551615 as ulong is not first forced
            // through double or long.
            if (type == typeof(float) || type == typeof(double))
            {
                double d;
                if (!value.TryGetDouble(out d))
                {
                    throw CannotConvert(node, type);
                }
                return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(decimal))
            {
                return decimal.Parse(value.text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            if (type == typeof(char))
            {
                return value.text[0];
            }
            if (type == typeof(ulong))
            {
                return ulong.Parse(value.text, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            long l;
            if (!value.TryGetLong(out l))
            {
                throw CannotConvert(node, type);
            }
            // Every other integral target goes through long, and Convert.ChangeType throws
            // OverflowException when the value does not fit, for example 300 into a byte.
            return Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// float and double use the R format so the text parses back to the same value. Everything
        /// uses the invariant culture, so 1.5 is never written as 1,5.
        /// </summary>
        private static string FormatNumber(object number)
        {
            if (number is float)
            {
                return ((float)number).ToString("R", CultureInfo.InvariantCulture);
            }
            if (number is double)
            {
                return ((double)number).ToString("R", CultureInfo.InvariantCulture);
            }
            return ((IFormattable)number).ToString(null, CultureInfo.InvariantCulture);
        }

        private static string KeyToString(object key)
        {
            // Enum keys are written as their underlying number, the same form ToNode gives enum
            // values, so a key with value 3 becomes "3".
            if (key is Enum)
            {
                return FormatNumber(Convert.ChangeType(key, Enum.GetUnderlyingType(key.GetType())));
            }
            var formattable = key as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : key.ToString();
        }

        private static object KeyFromString(string key, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return key;
            }
            return ToObject(JSONValue.FromString(key), type);
        }

        private static FormatException CannotConvert(JSONNode node, Type type)
        {
            string text = node.ToString();
            // Long node text is cut to its first 64 characters plus "..." to keep the message
            // short.
            if (text.Length > 64)
            {
                text = text.Substring(0, 64) + "...";
            }
            return new FormatException("JSON: cannot convert '" + text + "' to " + type);
        }
    }
}
