/*
 * Fills the brush picker with one brush per editor brush category and, on a pick, switches the
 * editor to that category, moves the brush index to the category's startIndex and closes the
 * picker.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	class SelectBrushMediator : ManagedMediator<ISelectBrushView>
	{
		[Inject] public ILevelEditor editor { get; set; }
		
		protected override void WireUp()
		{
			view.onClose += OnClose;
			view.onSelect += OnSelect;
			// The index given to the view is the category's position, which comes back through
			// onSelect.
			for (int i = 0; i < editor.brushCategories.Count; i++)
			{
				view.AddBrush(i, editor.brushCategories[i].spriteId);
			}
		}

		protected override void TearDown()
		{

			view.onClose -= OnClose;
			view.onSelect -= OnSelect;
		}

		private void OnClose()
		{
			// The close event is prefixed with this screen's id.
			managedViewEvent.Dispatch(_screenId + "!CloseBrushSelector");
		}

		private void OnSelect(int index)
		{
			editor.categoryIndex = index;
			// categoryIndex is assigned first so brushCategory is read after the change.
			editor.brushIndex = editor.brushCategory.startIndex;
			OnClose();
		}
	}
}
