/*
 * Holds one hint message. Type and text are read-only and change only through Set, which takes
 * both together, or through Reset.
 */
namespace Alsanor.Hex4
{
	public interface IOverlayText
	{
		HintMessageType type { get; }
		string text { get; }

		void Set(HintMessageType newType, string newText);
		void Reset();
	}
}
