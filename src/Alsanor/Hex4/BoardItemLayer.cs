/*
 * Component describing one render layer of a board item: its layer id, draw depth, culling layer
 * and a sprite id that starts empty.
 */
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    public class BoardItemLayer : Hex4Component
    {
        public int depth;

        public LayerId id;

        public int cullingLayer;

        string _spriteId = string.Empty;

        public string spriteId{
            get{return _spriteId;}
            set{_spriteId = value;}
        }
    }
}
