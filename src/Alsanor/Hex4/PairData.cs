/*
 * Origin and target indices plus a drag-end flag, set from the constructor arguments and publicly
 * writable afterwards.
 */
namespace Alsanor.Hex4
{
    public class PairData
    {
        public int originIndex { get; set; }
        public int targetIndex { get; set; }
        public bool isDragEnd;
        public PairData(int origin, int target, bool isDragEnd)
        {
            originIndex = origin;
            targetIndex = target;
            this.isDragEnd = isDragEnd;
        }
    }
}
