/*
 * Kinds of hint message; None, the first member, is the enum's default value.
 */
namespace Alsanor.Hex4
{
    public enum HintMessageType
    {
        None,
        Companion,
        Cascade,
    }
}
