/*
 * TextMeshPro support types: overflow, masking, texture-mapping, render and tag-unit enums, plus
 * small value structs for pages, sprites and parsed tag attributes.
 */
namespace TMPro
{
    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,
        Completed,
    }

    public enum MaskingOffsetMode
    {
        Percentage,
        Pixel,
    }

    public enum MaskingTypes
    {
        MaskOff,
        MaskHard,
        MaskSoft,
    }

    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    public struct TMP_SpriteInfo
    {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }

    public enum TMP_TextElementType
    {
        Character,
        Sprite,
    }

    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }

    /// <summary>
    /// Values are distinct bits (1, 2, 4), yet the enum has no Flags attribute, so a combination
    /// such as 3 converts to the string 3.
    /// </summary>
    public enum TagType
    {
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4,
    }

    public enum TagUnits
    {
        Pixels,
        FontUnits,
        Percentage,
    }

    /// <summary>
    /// Overflow is 0, so an unset mode means Overflow.
    /// </summary>
    public enum TextOverflowModes
    {
        Overflow,
        Ellipsis,
        Masking,
        Truncate,
        ScrollRect,
        Page,
    }

    public enum TextRenderFlags
    {
        Render,
        DontRender,
        GetPreferredSizes,
    }

    public enum TextureMappingOptions
    {
        Character,
        Line,
        Paragraph,
        MatchAspect,
    }

    /// <summary>
    /// Value struct of five ints; assigning it copies all of them, so changes to a copy do not
    /// reach the original.
    /// </summary>
    public struct XML_TagAttribute
    {
        public int nameHashCode;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }
}
