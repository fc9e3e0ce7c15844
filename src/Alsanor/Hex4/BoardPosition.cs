/*
 * Component placing an entity at a cell index on one board layer; ToString prints the layer and
 * the index for debug logs.
 */
using Entitas;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    /// <summary>
    /// 板子上的位置
    /// 类变量layerId游戏里面默认是Hex4Base.LayerId.Items
    /// 板子面板元素上的位置
    /// </summary>
    public class BoardPosition : Hex4Component
    {
        public BoardPosition() {}

        public LayerId layerId { get; set; }
        public int index { get; set; }

        public override string ToString()
        {
            return string.Format("[GridPosition: layerId={0}, index={1}]", layerId, index);
        }
    }
}
