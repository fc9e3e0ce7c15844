/*
 * Holds a move's delay and duration as plain floats.
 */
namespace Alsanor.Hex4
{
	public class MoveTime : IMoveTime
	{
		public MoveTime()
		{
		}

		public float delay { get; set; }
		public float duration { get; set; }
	}
}
