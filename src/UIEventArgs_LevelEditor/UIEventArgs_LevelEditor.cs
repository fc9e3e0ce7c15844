/*
 * Declares the event payloads exchanged by the level editor's level list, HUD and brush controls,
 * each derived from BaseEventArg. Most list actions carry only the int index of the affected
 * entry. A level id change carries the old and new ids, and several HUD and calculation events
 * carry no data.
 */
using UnityEngine;
using Alsanor.Hex4;
using calmefen;
using Entitas;
using calmefen.Base;

namespace UIEventArgs_LevelEditor {
	public class LevelListSelectEventArg : calmefen.Base.BaseEventArg
	{
		public int index;
	}
	
	public class LevelListDeleteEventArg : calmefen.Base.BaseEventArg
	{
		public int index;
	}
	
	public class LevelListNewEventArg : calmefen.Base.BaseEventArg
	{
		public int index;
	}
	
	public class LevelListCloneEventArg : calmefen.Base.BaseEventArg
    {
        public int index;
	}
	
	public class LevelListDownEventArg : calmefen.Base.BaseEventArg
    {
        public int index;
	}
	
	public class LevelListUpEventArg : calmefen.Base.BaseEventArg
    {
        public int index;
	}

	public class LevelListChangeLevelIDEventArg : calmefen.Base.BaseEventArg
	{
		public int oldLevelID;
		public int newLevelID;
	}
	
	public class LevelListGotoEventArg : calmefen.Base.BaseEventArg
    {
        public int index;
	}

	public class LevelListCustomTriggerEventArg : calmefen.Base.BaseEventArg
	{
		public int index;
	}

	public class InitLevelListEventArg : calmefen.Base.BaseEventArg
	{
	}
	
	public class EditorHUDPlayEventArg : calmefen.Base.BaseEventArg
	{
	}
	
	public class EditorHUDDiscardEventArg : calmefen.Base.BaseEventArg
	{
	}

	public class EditorHUDSaveEventArg : calmefen.Base.BaseEventArg
	{
	}
	
	public class EditorHUDCycleBrushEventArg : calmefen.Base.BaseEventArg
	{
		/// <summary>
		/// An int direction for cycling brushes; this class enforces no range on it.
		/// </summary>
		public int dir;
	}
	
	public class CalculateMasteryValuesEventArg : calmefen.Base.BaseEventArg
	{
	}

	public class CalculateObjectiveValues : calmefen.Base.BaseEventArg
	{
	}

	public class SelectBrushEventArg : calmefen.Base.BaseEventArg
	{
		public int index;
	}

	public class InitLevelSettingDataEventArg : calmefen.Base.BaseEventArg
	{
		public int index;
	}

	public class RefreshLevelListEventArg : BaseEventArg
	{
		/// <summary>
		/// Defaults to -1 when the sender names no changed level.
		/// </summary>
		public int changedLevelID = -1;
	}
}
