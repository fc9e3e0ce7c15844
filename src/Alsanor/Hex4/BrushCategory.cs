/*
 * Plain editor data grouping brushes under a name, a shortcut key and a sprite; startIndex starts
 * at 1.
 */
namespace Alsanor.Hex4
{
    using UnityEngine;

    public class BrushCategory
    {
        public string name;
        public KeyCode key;
        public string spriteId;
        public BrushData[] types;
        public int startIndex = 1;
    }
}
