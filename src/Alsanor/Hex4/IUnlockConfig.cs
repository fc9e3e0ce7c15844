/*
 * Unlock configuration loaded from JSON. Each IUnlockConfig ties a level number to a tutorial,
 * picture and texts, and IUnlockConfigList keeps two int-keyed dictionaries and looks up entries
 * by entry type or by level.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4 {
	public interface IUnlockConfig : IUpdateable {
		int id{ get; set; }
		int levelNO{ get; set; }
		string tutorialName{ get; set; }
		string pic{ get; set; }
		string desc{ get; set; }
		string title{ get; set; }
		string eventName{ get; set; }
		bool executed{ get; set; }
	}

	public interface IUnlockConfigList : IUpdateable {
		IDictionary<int, IUnlockConfig> unlockCornerDic{ get; }
		IDictionary<int, IUnlockConfig> unlockAvatarDic{ get; }
		int GetUnlockLevel(UnlockEntryType type);
		IUnlockConfig GetUnlockConfig(int level);
	}
}
