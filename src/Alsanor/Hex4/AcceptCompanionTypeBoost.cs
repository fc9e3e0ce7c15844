/*
 * Applies the companion-style boosts. It maps the current boost type to one dedicated signal and
 * dispatches that signal with the first selected cell; CompanionCharge takes no cell. The value
 * ProcessBoost returns is the didDestroyAnyBlocker flag, and AcceptBoost uses it to decide whether
 * the boost is charged. The flag starts false. This method sets it true only for ChangeAllColor,
 * and InstaBomb is the only handler that receives the flag object. For every other type the flag
 * stays false, so AcceptBoost deducts nothing for those types. After that the command skips the
 * boost-animation phase and enters HandleItems directly.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class AcceptCompanionTypeBoost : AcceptBoost
	{
		private List<int> _hitableIndices = new List<int>();
		private List<int> _lowPriorityHitableIndices = new List<int>();

		public AcceptCompanionTypeBoost() { }

		[Inject]
		public IItemHelper itemHelper { get; set; }
		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal { get; set; }
		[Inject]
		public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal { get; set; }

		[Inject]
		public BoostActivateBombSignal boostAcitvateBomb { get; set; }
		[Inject]
		public BoostDissolveDirtSignal boostDissolveDirt { get; set; }
		[Inject]
		public BoostDissolveCreamSignal boostDissolveViral { get; set; }
		[Inject]
		public BoostActivateCannonSignal boostActivateCannon { get; set; }
		[Inject]
		public BoostDissolveCageSignal boostDissolveCage { get; set; }
		[Inject]
		public BoostActivateAllBombSignal boostActivteAllBomb { get; set; }
		[Inject]
		public BoostChangeAllColorSignal boostChangeAllColor { get; set; }
		[Inject]
		public BoostChangeColorSignal boostChangeColor { get; set; }

		[Inject]
		public BoostInstaBombSignal boostInstaBomb { get; set; }

		[Inject]
		public BoostReplaceBombSignal boostReplaceBobm { get; set; }

		[Inject]
		public BoostActivateDoubleBombSignal boostActivateDoubleBomb { get; set; }
		[Inject]
		public BoostReplaceDoubleBombSignal boostReplaceDoubleBomb { get; set; }

		[Inject]
		public BoostActivateCrossLineSignal boostActivateCrossLine { get; set; }
		[Inject]
		public BoostReplaceCrossLineSignal boostReplaceCrossLine { get; set; }

		[Inject]
		public BoostActivateLineSignal boostActivateLine { get; set; }
		[Inject]
		public BoostReplaceLineSignal boostReplaceLine { get; set; }

		[Inject]
		public BoostReplaceTriLineSignal boostReplaceTriLine { get; set; }

		[Inject]
		public BoostReplaceRainBombSignal boostReplaceRainBomb { get; set; }

		[Inject]
		public BoostReplaceRainBombRSignal boostReplaceRainBombR { get; set; }

		[Inject]
		public BoostReplaceClimberSignal boostReplaceClibmer { get; set; }

		[Inject]
		public BoostActivateCannonRSignal boostActivateCannon_R { get; set; }

		[Inject]
		public BoostActivateForceBombSignal boostActivateForceBomb { get; set; }
		[Inject]
		public BoostActivateForceRowBulletSignal boostActivateForceRowBullet { get; set; }
		[Inject]
		public BoostActivateBombClassicSignal boostBombClassic { get; set; }
		[Inject]
		public BoostActivateStarDroidSignal boostActivateStarDroid { get; set; }
		[Inject]
		public BoostActivateMatchoSignal boostActivateMatcho { get; set; }
		[Inject]
		public BoostActivateSnakeSignal boostActivateSnake { get; set; }
		[Inject]
		public BoostCompanionChargeSignal boostActivateCompanionCharge { get; set; }

		[Inject]
		public BoostActivateMagnetoSignal boostActivateMagnetoSignal { get; set; }

		protected override BoostType boostType
		{
			// Follows the live boost.type, so round stats and error logs in AcceptBoost are keyed
			// by whichever companion boost is running.
			get { return boost.type; }
		}

		protected override bool ProcessBoost()
		{
			BoostType boosttype = boost.type;
			// Only the first selection is read. Handlers that need more cells have to work them
			// out themselves.
			int index = boost.GetSelectionAt(0);
			// A ReturnValue object is used so that a handler can write a result back through the
			// dispatch, which a plain bool argument would not allow.
			ReturnValue<bool> didDestroyAnyBlocker = new ReturnValue<bool>();
			didDestroyAnyBlocker.value = false;

			// Each case dispatches exactly one signal. A type with no case dispatches nothing and
			// the method returns false.
			switch(boosttype)
			{
				case BoostType.ColorChanger:
					boostChangeColor.Dispatch(index);
					break;
				case BoostType.InstaBomb:
					// InstaBomb is the one case whose charge depends on its handler, which
					// receives the flag object.
					boostInstaBomb.Dispatch(index,didDestroyAnyBlocker);
					break;
				
				case BoostType.S_ActivateBomb:
					boostAcitvateBomb.Dispatch(index);
					break;
				case BoostType.S_ReplaceBomb:
					boostReplaceBobm.Dispatch(index);
					break;
				
				case BoostType.S_ActovateDoubleBomb:
					boostActivateDoubleBomb.Dispatch(index);
					break;
				case BoostType.S_ReplaceDoubleBomb:
					boostReplaceDoubleBomb.Dispatch(index);
					break;
				
				case BoostType.S_ActivateCrossLine:
					boostActivateCrossLine.Dispatch(index);
					break;
				case BoostType.S_ReplaceCrossLine:
					boostReplaceCrossLine.Dispatch(index);
					break;

				case BoostType.S_ActivateLine:
					boostActivateLine.Dispatch(index);
					break;
				case BoostType.S_ReplaceLine:
					boostReplaceLine.Dispatch(index);
					break;

				case BoostType.S_ReplaceTriLine:
					boostReplaceTriLine.Dispatch(index);
					break;

				case BoostType.S_ReplaceRainBomb:
					boostReplaceRainBomb.Dispatch(index);
					break;

				case BoostType.S_ReplaceRainBomb_R:
					boostReplaceRainBombR.Dispatch(index);
					break;

				case BoostType.S_ReplaceCliber:
					boostReplaceClibmer.Dispatch(index);
					break;
				case BoostType.S_ActivateCannon_R:
					boostActivateCannon_R.Dispatch(index);
					break;

				case BoostType.S_ActivateForceBomb:
					boostActivateForceBomb.Dispatch(index);
					break;
				case BoostType.S_ActivateForceRowBullet:
					boostActivateForceRowBullet.Dispatch(index);
					break;
				case BoostType.BombClassic:
					boostBombClassic.Dispatch(index);
					break;
				case BoostType.StarDroid:
					boostActivateStarDroid.Dispatch(index);
					break;
				case BoostType.Matcho:
					boostActivateMatcho.Dispatch(index);
					break;
				case BoostType.Magneto:
					boostActivateMagnetoSignal.Dispatch(index);
					break;
				case BoostType.Snake:
					boostActivateSnake.Dispatch(index);
					break;
				
				case BoostType.DissolveDirt:
					boostDissolveDirt.Dispatch(index);
					break;
				case BoostType.DissolveViral:
					boostDissolveViral.Dispatch(index);
					break;
				case BoostType.ActivateCannon:
					boostActivateCannon.Dispatch(index);
					break;
				case BoostType.DissolveCage:
					boostDissolveCage.Dispatch(index);
					break;
				case BoostType.ActivateBomb:
					boostActivteAllBomb.Dispatch(index);
					break;
				case BoostType.ChangeAllColor:
					boostChangeAllColor.Dispatch(index);
					// Set here rather than by the handler, so ChangeAllColor is always charged by
					// AcceptBoost.
					didDestroyAnyBlocker.value = true;
					break;
				case BoostType.CompanionCharge:
					// CompanionCharge is the only case whose signal takes no cell.
					boostActivateCompanionCharge.Dispatch();
					break;
			}

			return didDestroyAnyBlocker.value;
		}

		/// <summary>
		/// Goes straight to item handling, where the other accept commands show the
		/// RenderBoostAnimation phase first.
		/// </summary>
		protected override void GotoNextPhase()
		{
			gamePhases.Enter(PhaseType.HandleItems);
		}
	}
}
