/*
 * View that reports level-key presses through onLevelKey. It receives its set of KeyCodes through
 * the write-only levelKeys property.
 */
using System;
using Alsanor.Strange.Mediators;
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ILevelSelectorView : IMediatableView
	{
		event Action<KeyCode> onLevelKey;
		HashSet<KeyCode> levelKeys { set; }
	}
}
