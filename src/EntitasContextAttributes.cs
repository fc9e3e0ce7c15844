using System;

/// <summary>
/// Entitas context attributes: mark the components of the game and input contexts.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class GameAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class InputAttribute : Attribute
{
}
