/*
 * Plain data for one editor brush: the layer and type it paints, its sprites, and one-character
 * hitpoints, color and options, which default to '1', '-' and '-'.
 */
namespace Alsanor.Hex4
{
    public class BrushData
    {
        public LayerId layerId;
        public string typeId;
        public string spriteId;
        public string editor_spriteId;
        public char hitpoints = '1';
        public char color = '-';
        public char options = '-';
        public override string ToString()
        {
            return string.Format("[BrushData: layerId={0} typeId={1} spriteId={2}", layerId, typeId, spriteId);
        }
    }
}
