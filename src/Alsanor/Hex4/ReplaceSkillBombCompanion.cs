/*
 * Replaces the item at the activated index in two delayed main-thread steps. At 0.2 a
 * shooting-animation event is raised, aimed at the target's view position. At 0.8 a new entity is
 * created at the index, the old item is reset and stripped, and the next phase is chosen.
 * Objectives are credited at once, before either callback runs. The items phase override is empty,
 * so the phase only moves on through the second callback.
 */
using UnityEngine;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class ReplaceSkillBombCompanion : SkillPlaceSpecialCompanion
	{
		[Inject]
		public HandleEndOfMoveHelper handelEndOfMoveHelper { get; set; }

		[Inject]
		public EnterAutoMergeSignal enterAutoMergeSignal { get; set; }
		
		protected override void InitSpecial (Entity item, int index)
		{
			// An item must exist at this index, because AddToObjective and both callbacks
			// dereference it.
			Entity targetItem = board.GetItemAt (LayerId.Items, index);

			Loom.QueueOnMainThread(() => 
            {
                var bombAnimationArg = new GamingEventArgs.SkillShootingAnimArg();
                ViewComponent viewComp = targetItem.GetComponent<ViewComponent>(CId.ViewComponent);
                bombAnimationArg.targetWorldPos = ((ComponentView)viewComp.view).transform.position;

                EventManagerExtensionsClass.InvokeEvent(this,bombAnimationArg);
			}, 0.2f);

			// create new blank item and add to board
			IEntityCache _entityCache = this.entityCache;
			InitItemSignal _initItem = this.initItem;
			IGamePhases _phases = this.phases;
			HandleEndOfMoveHelper _handleEndOfMoveHelper = handelEndOfMoveHelper;
			EnterAutoMergeSignal _enterAutoMergeSignal = this.enterAutoMergeSignal;
			
			Loom.QueueOnMainThread(() =>
			{
				Entity entity = _entityCache.CreateEntity ();
				_initItem.Dispatch (entity, "r", index, new InitItemOptionsVO (){initFromLevelData = false });
				targetItem.EnsureComponent(CId.PreventScoring);
				
				GameMediator_UGUI.Instance.resetItem.Dispatch(targetItem);
                targetItem.RemoveAllComponents();		
				GameMediator_UGUI.Instance.board.SetItemAt (LayerId.Items, entity, index, false);

				// In the auto-use flow the phase moves to its init-item phase. During Winning
				// nothing is dispatched, and in any other phase auto-merge is triggered.
				if (_phases.currentType == PhaseType.AutoUseSkill)
				{
				    _phases.Enter(PhaseType.AutoUseSkill_InitItem);
				}
				else if(_phases.currentType != PhaseType.Winning)
				{
					_enterAutoMergeSignal.Dispatch();
				}

			}, 0.8f);

			AddToObjective (targetItem);

			skillType = CompanionTypeId.S_ReplaceBomb;
		}

		protected override void EnterHandleItemsPhase ()
		{

		}
	}

}
