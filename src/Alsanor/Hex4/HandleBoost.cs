/*
 * Handles a tap on a board cell while a boost is active. A non-negative index that passes the
 * subclass's IsSelectable raises a prop-use event and toggles the cell: a selected cell is
 * deselected and its input removed; otherwise the cell is added and highlighted, and completed
 * input makes the boost accept its action.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public abstract class HandleBoost : Command
	{
		protected abstract bool IsSelectable(int index);

		protected HandleBoost()
		{
		}

		[Inject] public int index { get; set; }
		[Inject] public IBoost boost { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public SetSelectionSignal setSelection { get; set; }
		[Inject] public IItemConfig itemsConfig { get; set; }

		public override void Execute()
		{
			if (index >= 0 && IsSelectable(index))
			{
				IList<Entity> items = board.GetItemsAt(index);
				// The boost type's name is parsed as an ITEM_EFFECT_ID, so the two enums must
				// share member names.
				ItemConstants.ITEM_EFFECT_ID effectID = EnumUtils.ParseEnum<ItemConstants.ITEM_EFFECT_ID>(boost.type.ToString());
				// This event is raised for every accepted tap, including taps that deselect a
				// cell.
				this.InvokeEvent(new GamingEventArgs.InnerLevelCompleteUsePropArg()
				{
					isSuccess = true,
					propId = itemsConfig.GetPropIDByEffectID(effectID)
				});
				if (boost.IsSelected(index))
				{
					AddSelectionLayer(index);
					boost.RemoveInput(index);
				}
				else
				{
					SelectInput();
					if (boost.isInputComplete)
					{
						boost.AcceptAction();
					}
				}
			}
		}

		private void SelectInput()
		{
			boost.AddInput(index);
			AddSelectionLayer(index, true);
		}

		protected void AddSelectionLayer(int itemIndex, bool selected = false)
		{
			setSelection.Dispatch(itemIndex, selected);
		}
	}
}
