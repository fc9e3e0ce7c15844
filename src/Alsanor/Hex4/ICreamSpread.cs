/*
 * Tracks cream and spider spreading flags and the moves made without a spread.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public interface ICreamSpread
    {
        bool isSpreading { get; set; }
        int movesWithoutSpread { get; set; }
        bool isSpiderSpreading { get; set; }
    }
}
