/*
 * LitJson support types: Condition states, untyped internal and generic public exporter and
 * importer delegates, ignore flags, per-member metadata and a wrapper factory.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value,
    }

    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    /// <summary>
    /// Serializing | Deserializing gives 3, which ignores the member both ways; Never is 0 and the
    /// default.
    /// </summary>
    [Flags]
    public enum JsonIgnoreWhen
    {
        Never = 0,
        Serializing = 1,
        Deserializing = 2,
    }

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
        public JsonIgnoreWhen Ignore;
    }

    public delegate IJsonWrapper WrapperFactory();
}
