/*
 * Shared Spine enums for blending, mixing, positioning, rotation, spacing and texture wrapping,
 * plus the update, constraint and texture-loader interfaces.
 */
using System;

namespace Spine
{
    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen,
    }

    public interface IUpdatable
    {
        void Update();
    }

    /// <summary>
    /// Every constraint is also IUpdatable and adds an int Order next to Update.
    /// </summary>
    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public enum MixDirection
    {
        In,
        Out,
    }

    public enum MixPose
    {
        Setup,
        Current,
        CurrentLayered,
    }

    public enum PositionMode
    {
        Fixed,
        Percent,
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale,
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent,
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat,
    }

    /// <summary>
    /// OnlyTranslation (7) contains bits 1, 2 and 4, and NoScaleOrReflection (6) contains 2 and 4,
    /// so HasFlag(NoScale) is true for both; bit 4 has no name of its own.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}
