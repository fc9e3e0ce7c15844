/*
 * Adds an item's scoring value to the score when the item is flagged ToBeScored, then clears the
 * flag. The value is multiplied by the ToBeScored amount clamped to 1–2, and the total is copied
 * into the UI level info. The first scored item after EnergyDeduct is cleared also runs a one-time
 * energy update and raises energy, first-score and prop-data events.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	// doesn't own anything
	public class ScoreItemSystem : Hex4System
	{
		public ScoreItemSystem ()
		{
		}

		[Inject]
		public IUser user{ get; set; }
		
		[Inject]
		public IScore score { get; set; }
		
		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDatarPer_Game { get; set; }
		
		[Inject]
		public ILevelList levelList {get; set;}
		
		protected override int[] GetTypeIds() {
			return new int[] { CId.ScoringValue, CId.ToBeScored };
		}
		
		protected override void Process(Entitas.Entity item) {
			passiveSkillDatarPer_Game.UpdateNormalScore(item);

			#region UGUI_SCORE
			GlobalUtility.BeginProfilerSample("111");
			int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			
			var scoreVal = item.GetComponent<ScoringValue>(CId.ScoringValue);
			var toBeScored = item.GetComponent<ToBeScored>(CId.ToBeScored);
			// An amount of 0 still scores once, and anything above 2 scores twice.
			int hitCount = Mathf.Clamp(toBeScored.amount, 1, 2);
			score.AddScore(scoreVal.amount * hitCount, index);
			
			// Items flagged needResetAmount drop back to resetAmount after each scoring.
			if (scoreVal.needResetAmount) {
				scoreVal.amount = scoreVal.resetAmount;
			}

			item.RemoveComponent(CId.ToBeScored);
			
			ModelInstance.Instance.uiState.levelInfo.score = score.amount;
			GlobalUtility.EndProfilerSample("111");

			//消耗一次能量
			if (!GameMediator_UGUI.Instance.EnergyDeduct)
			{
				GlobalUtility.BeginProfilerSample("222");
				// Energy is adjusted only when there is no unlimited-energy time and EditorLoader
				// is active, using the custom level for the current level index.
				if (user.unlimitEnergyTime <= 0)
				{
					ICustomLevel customLevel = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex);
					if (EditorLoader.isActive)
					{
						user.energy += customLevel.energy;
					}
				}
				GlobalUtility.EndProfilerSample("222");
				// The clamp keeps energy from going below zero.
				user.energy = user.energy <= 0 ? 0 : user.energy;
				// This is set before the events are raised, so later scoring skips this block
				// until EnergyDeduct is false again.
				GameMediator_UGUI.Instance.EnergyDeduct = true;
				GlobalUtility.BeginProfilerSample("333");
				this.InvokeEvent(new GameDataEventArgs.RefreshEnergyArg());
				this.InvokeEvent(new GameDataEventArgs.LevelFirstScore());
				this.InvokeEvent(new GameDataEventArgs.ClearPropData());
				GlobalUtility.EndProfilerSample("333");
			}

			#endregion
		}
	}
}
