/*
 * Holds the cream spreading flags and a count of moves without a spread; Reset returns all three
 * to false or zero.
 */
using Alsanor.Utils;
using Entitas;

namespace Alsanor.Hex4
{
	public class CreamSpread : ICreamSpread
	{
		public CreamSpread()
		{
		}

		public bool isSpreading { get; set; }
		public int movesWithoutSpread { get; set;}
		public bool isSpiderSpreading { get; set; }

		[PostConstruct]
		public void Reset()
		{
			isSpreading = false;
			movesWithoutSpread = 0;
			isSpiderSpreading = false;
		}
	}
}
