// Stand-in for StrangeIoC: the global [Inject] and [PostConstruct] attributes.
using System;

/// <summary>
/// Marks a settable property the injector fills, keyed by the property's type.
/// </summary>
[AttributeUsage(AttributeTargets.Property, Inherited = true)]
public class Inject : Attribute
{
}

/// <summary>
/// Marks a parameterless method the injector calls once the properties are set.
/// </summary>
[AttributeUsage(AttributeTargets.Method, Inherited = true)]
public class PostConstruct : Attribute
{
}
