/*
 * Game-side passive skill hooks: freezing moves, resetting at a combo, updating scores and item
 * components per entity, and updating first and other combos. It also covers initializing the game
 * and passive skills, updating the boss on an item event with damage, and setting bomb and
 * companion flags.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public interface IPassiveSkillDataPerRound_Game
	{		
		void FreezeMove(IRound round, IRoundStats roundStats);
		void FreezeMoveByCompanion();
		void ResetAtCombo();
		void UpdateNormalScore(Entity item);
		void UpdateLayerScore(Entity item);
		/// <summary>
		/// The affected indices are passed with the entity, so one call covers the item together
		/// with the board positions it touched.
		/// </summary>
		void UpdateItemComponent(Entity item, List<int> affectedIndices);
		void UpdateCombo(Combo combo);
		void UpdateFirstCombo(Combo combo);
		void InitGame();
		void InitPassiveSkills();
		void UpdateBoss(IBoss boss, ItemEvents.Event itemEvent, IObjectives objectives, int damage);
		void UpdateBombFlag();
		void UpdateCompanionFlag();
		void UpdateCompanionFlagSp();
	}
}
