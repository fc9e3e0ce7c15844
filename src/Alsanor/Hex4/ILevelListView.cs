/*
 * View contract for the level list. It raises events for selecting, creating, cloning, deleting,
 * moving up or down, going to a level and triggering a level action. It also accepts calls to add
 * entries, scroll, mark selection, clear itself and toggle visibility.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface ILevelListView : IWireableView, IMediatableView
	{
		/// <summary>
		/// Only onSelected and onGoTo carry an int. The other events carry no data.
		/// </summary>
		event Action<int> onSelected;
		event Action onDelete;
		event Action onNew;
		event Action onClone;
		event Action onUp;
		event Action onDown;
		event Action onTriggerLevelAction;
		event Action<int> onGoTo;

		void AddItem(string title, int levelNum);
		void UpdateScrollView(int dir);
		void SetSelectedItem(int index, bool isSelected);
		void CleanUp();
		bool isVisible { get; set; }
	}
}
