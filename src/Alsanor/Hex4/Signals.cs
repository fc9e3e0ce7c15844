/*
 * Declares three payload-free StrangeIoC signals that the editor HUD dispatches when leaving the
 * editor.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class WriteLevelsToDiskSignal : Signal {}
	
	public class UpdateItemObjectiveSettingsSignal : Signal {}
	
	public class SaveLevelSettingsSignal : Signal {}
}
