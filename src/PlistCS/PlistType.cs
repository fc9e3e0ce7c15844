/*
 * Plist format choice; Auto is 0, so it is the default.
 */
namespace PlistCS
{
    public enum plistType
    {
        Auto,
        Binary,
        Xml,
    }
}
