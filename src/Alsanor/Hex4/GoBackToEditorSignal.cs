using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Dispatched with no payload to leave a level played from the editor for the editor.
	/// </summary>
	public class GoBackToEditorSignal : Signal
	{
	}
}
