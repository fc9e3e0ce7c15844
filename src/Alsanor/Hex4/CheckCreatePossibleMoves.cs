/*
 * Decides whether new possible moves should be created and writes the answer into the injected
 * return value. Two scans over the possible moves feed the decision. One looks for any resulting
 * combo of more than two items. The other looks for two-item combos whose special item sits on
 * different cells. Creation is allowed only when the round flag is set and both scans find
 * nothing.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Hex4;
using Entitas;

namespace Alsanor.Hex4
{
	public class CheckCreatePossibleMoves : Command
	{
		[Inject]
		public ReturnValue<bool> shouldCreatePossibleMoves{ get; set; }

		[Inject]
		public List<PossibleMove> possibleMoves{ get; set;}

		[Inject]
		public IRound round{ get; set;}

		[Inject]
		public IBoard board { get; set; }

		public override void Execute()
		{
			bool hasNormalCombo = HasNormalCombo(possibleMoves);
			bool hasSeveralSpecials = HasSeveralSpecials(possibleMoves);
			shouldCreatePossibleMoves.value = round.createPossibleMove && !hasSeveralSpecials && !hasNormalCombo;
		}

		bool HasNormalCombo(List<PossibleMove> possibleMoves)
		{
			bool hasNormalCombo = false;
			for(int i=0; i < possibleMoves.Count; i++)
			{
				PossibleMove possibleMove = possibleMoves[i];
				for(int j=0; j < possibleMove.resultingCombos.Count; j++)
				{
					Combo combo = possibleMove.resultingCombos[j];
					if(combo.items.Count > 2)
					{
						hasNormalCombo = true;
						break;
					}
				}

				if(hasNormalCombo)
					break;
			}
			return hasNormalCombo;
		}

		bool HasSeveralSpecials(List<PossibleMove> possibleMoves)
		{
			bool hasSeveralSpecials = false;
			int specialIndex = -1;
			for(int i=0; i < possibleMoves.Count; i++)
			{
				PossibleMove possibleMove = possibleMoves[i];
				for(int j=0; j < possibleMove.resultingCombos.Count; j++)
				{
					Combo combo = possibleMove.resultingCombos[j];
					if(combo.items.Count == 2)
					{
						// Takes the origin cell if its item has AlwaysSwappable, otherwise the
						// target cell, which is not checked.
						int specialIndexTest = HasSpecial(possibleMove.move.origin) ? possibleMove.move.origin : possibleMove.move.target;
						if(specialIndex < 0)
						{
							specialIndex = specialIndexTest;
						}
						else
						{
							// Example: two-item combos whose specials sit at cells 5, 5, 9 return
							// true at 9; if all sit at 5, the result is false.
							if(specialIndexTest != specialIndex) // different special
							{
								hasSeveralSpecials = true;
								break;
							}
						}
					}
				}

				if(hasSeveralSpecials)
					break;
			}
			return hasSeveralSpecials;
		}

		bool HasSpecial(int index)
		{
			Entity itemEntity = board.GetItemAt(LayerId.Items, index);
            return itemEntity.HasComponent(CId.AlwaysSwappable);
		}
	}
}
