/*
 * Mediatable subview that can be shown and hidden. Unlike IManagedView.Hide, its Hide takes no
 * completion callback.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IManagedSubview : IMediatableView
	{
		void Show();
		void Hide();
	}
}
