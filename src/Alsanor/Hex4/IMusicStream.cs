/*
 * Music stream control: fade in after an optional delay that defaults to 0, fade out with a bool
 * result, a write-only enabled flag and a playing check.
 */
namespace Alsanor.Hex4
{
	public interface IMusicStream
	{
		void FadeIn(float delay = 0.0f);
		bool FadeOut();
		bool enabled { set; }

		bool IsPlay();
	}
}
