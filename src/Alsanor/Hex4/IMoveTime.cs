/*
 * Timing for a move: a delay and a duration, both floats.
 */
namespace Alsanor.Hex4
{
	public interface IMoveTime
	{
		float delay { get; set; }
		float duration { get; set; }
	}
}
