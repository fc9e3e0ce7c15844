/*
 * A two-slot format string: string.Format with 3 and 10 gives 3/10.
 */
namespace Alsanor.Hex4
{
    public class TextSnippets
    {
        public const string X_OF_Y = "{0}/{1}";

    }
}
