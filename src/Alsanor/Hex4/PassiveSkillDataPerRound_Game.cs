/*
 * Applies an avatar's passive buffs during a match. Each public Update or Init method walks
 * avatarPassiveSkill in list order, looks each id up in buffDic and branches on its BuffTypeID.
 * Chance effects compare a roll from 1 to 99 against buff.param_2, and bomb effects rebuild board
 * items through the initItem signal. State set by one call is read by later ones:
 * UpdateItemComponent latches score flags before the score methods read them, the combo methods
 * and UpdateBombFlag set what UpdateBoss checks, and ResetAtCombo clears the per-combo flags. A
 * pending freeze is recorded by the freeze helpers and spent by FreezeMove.
 */
using System.Collections.Generic;
using UnityEngine;
using Entitas;

 
namespace Alsanor.Hex4
{
	public class PassiveSkillDataPerRound_Game : IPassiveSkillDataPerRound_Game
	{
		/// <summary>
		/// This is the percentage denominator and the roll bound. Random.Range(1, BASE) on ints
		/// returns 1 to 99, so a buff with param_2 = 30 fires on 30 of the 99 values. A param_2 of
		/// 99 or more always fires, and 0 or less never does. The score bonuses divide by it, so
		/// param_2 = 20 means +20%.
		/// </summary>
		private const int BASE = 100;
		
		/// <summary>
		/// Every bomb placement in this class is dispatched through this signal, each time with
		/// initFromLevelData false.
		/// </summary>
		[Inject]
		public InitItemSignal initItem { get; set; }
		
		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IBuffDic buffDic { get; set; }

		[Inject]
		public IAvatarItemDic avatarItemDic { get; set; }
		
		[Inject]
		public IMiniCharDic miniDic { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IEntityCache repo { get; set; }
        
		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IRoundStats roundStats { get; set; }
		
		[Inject]
		public ICharacterInfoList characterInfoList { get; set; }

		[Inject]
		public IScore score { get; set; }
		
		[Inject]
		public IUIState uiState { get; set; }
		
		private int totalFreezeNum;
		private int freezeMoveNum;	// 最大冻结一次
		/// <summary>
		/// These are per-combo latches set by the helpers of UpdateItemComponent and cleared by
		/// ResetAtCombo; once true, they stay true for the rest of that combo.
		/// </summary>
		private bool hasScoreColor;
		private bool hasScoreBlock;
		private bool hasScoreBomb;
		private bool hasChargeBlock;
		private bool hasChargeColor;
		/// <summary>
		/// UpdateCompanionFlag sets the first of these and UpdateCompanionFlagSp sets the second;
		/// ResetAtCombo clears them in a staggered way.
		/// </summary>
		private bool isCompanionSkill;
		private bool isCompanionSkillSp;
		/// <summary>
		/// isFirstCombo is set by UpdateFirstCombo and cleared by UpdateCombo, and it gates the
		/// remove-4 stun buff. isBombHit is cleared by both of those methods and set by
		/// UpdateBombFlag, and it gates the bomb stun buff.
		/// </summary>
		private bool isFirstCombo;
		private bool isBombHit;
		
		/// <summary>
		/// Holds buff ids that are resolved through buffDic. Every dispatcher walks this list in
		/// order, so in UpdateBoss an earlier buff can change event options that a later buff
		/// reads.
		/// </summary>
		private List<int> avatarPassiveSkill = new List<int>();

		//从4连消消除开始
		public void ResetAtCombo()
		{
			// Clears all five score and charge latches before the next combo.
			hasScoreBomb = false;
			hasScoreBlock = false;
			hasScoreColor = false;
			hasChargeBlock = false;
			hasChargeColor = false;

			// The Sp flag extends companion scoring by one combo. With both flags set, the first
			// reset clears only isCompanionSkillSp and the second reset clears isCompanionSkill.
			if (isCompanionSkillSp)
			{
				isCompanionSkillSp = false;
			}
			else
			{
				isCompanionSkill = false;
			}
		}
		
		public void InitPassiveSkills()
		{
			
		}

		//回合开始优先放技能
		public void FreezeMove(IRound round, IRoundStats roundStats)
		{
			// Spends the pending freeze by decrementing moves once on both the passed round and
			// roundStats. The freeze helpers only increment from 0, so there is never more than
			// one to spend. The round and roundStats used here are the parameters, which hide the
			// injected properties of the same names.
			if (freezeMoveNum > 0)
			{
				freezeMoveNum = 0;
				round.moves--;
				roundStats.moves--;
			}
		}
		
		//伙伴技能冻结移动回合
		public void FreezeMoveByCompanion()
		{
			// Rolls the freeze chance once per FREEZE_MOVE_BY_COMPANION_SKILL buff and skips every
			// other buff type. Several such buffs still yield at most one pending freeze.
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				
				if (buffTypeId != BuffTypeID.FREEZE_MOVE_BY_COMPANION_SKILL)
				{
					continue;
				}
				
				FreezeMoveByCompanion(buff);
			}
		}

		//combo清除开始算技能
		public void UpdateFirstCombo(Combo combo)
		{
			// Sets isFirstCombo and clears the bomb-hit flag before any boss handling. Here
			// REMOVE4_BOMB places the combo bomb, where UpdateCombo uses COMBO_BOMB and also rolls
			// the combo freeze.
			isFirstCombo = true;
			isBombHit = false;
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				switch (buffTypeId)
				{
					case BuffTypeID.REMOVE4_BOMB:
						AddBombByCombo(combo, buff);
						break;
					case BuffTypeID.COLOR_RANDOM_BOMB:
						AddRandomBombByColor(combo, buff);
						break;
					case BuffTypeID.COLOR_BOMB:
						AddBombByColor(combo, buff);
						break;
				}
			}
		}
		/// <summary>
		/// Counterpart of UpdateFirstCombo for later combos. It clears isFirstCombo, so the
		/// remove-4 stun buff stops applying, and it handles COMBO_BOMB, the random and colour
		/// bombs, and FREEZE_MOVE_BY_COMBO.
		/// </summary>
		public void UpdateCombo(Combo combo)
		{
			isFirstCombo = false;
			isBombHit = false;
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				switch (buffTypeId)
				{
					case BuffTypeID.COMBO_BOMB:
						AddBombByCombo(combo, buff);
						break;
					case BuffTypeID.COLOR_RANDOM_BOMB:
						AddRandomBombByColor(combo, buff);
						break;
					case BuffTypeID.FREEZE_MOVE_BY_COMBO:
						FreezeMoveByCombo(buff);
						break;
					case BuffTypeID.COLOR_BOMB:
						AddBombByColor(combo, buff);
						break;
				}
			}
		}

		// 仙子
		private void FreezeMoveByCombo(IBuff buff)
		{
			// All freeze helpers share this shape: a roll at or below param_2 records one freeze,
			// but only when none is pending, so freezeMoveNum stays at 0 or 1.
			int num = UnityEngine.Random.Range(1, BASE);

			if (num <= buff.param_2 && freezeMoveNum == 0)
			{
				freezeMoveNum ++;
			}
		}

		private void FreezeMoveByCompanion(IBuff buff)
		{
			int num = UnityEngine.Random.Range(1, BASE);

			if (num <= buff.param_2 && freezeMoveNum == 0)
			{
				freezeMoveNum ++;
			}
		}

		private void FreezeMoveAtStart(IBuff buff)
		{
			int num = UnityEngine.Random.Range(1, BASE);

			if (num <= buff.param_2 && freezeMoveNum == 0)
			{
				freezeMoveNum ++;
			}
		}

		private void FreezeMoveByColor(Entitas.Entity item, IBuff buff)
		{
			// Only items whose ItemColor id equals param_1 get the roll; items without a colour
			// are ignored.
			ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
			if (itemColor == null)
			{
				return;
			}
			int itemColorId = (int)itemColor.id;
			if (buff.param_1 == itemColorId)
			{
				int num = UnityEngine.Random.Range(1, BASE);
				if (num <= buff.param_2 && freezeMoveNum == 0)
				{
					freezeMoveNum ++;
					return;
				}
			} 
		}

		private void FreezeMoveByBlock(Entitas.Entity item, IBuff buff)
		{
			// Matches the ItemType id against param_1; a null item, or one without an ItemType, is
			// ignored.
			if (item != null && item.HasComponent(CId.ItemType))
			{
				ItemType itemBlock = item.GetComponent<ItemType>(CId.ItemType);
				int itemBlockId = (int)itemBlock.id;
				if (itemBlockId == buff.param_1)
				{
					int num = UnityEngine.Random.Range(1, BASE);
					if (num <= buff.param_2 && freezeMoveNum == 0)
					{
						freezeMoveNum ++;
						return;
					}
				}
			}
		}

		//造成消除数分(触发不花费回合)
		public void UpdateNormalScore(Entitas.Entity item)
		{
			// Each matching buff raises the item's ScoringValue in place, so buffs compound. For
			// example, an amount of 100 with +20% and then +10% becomes 120 and then 132.
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				switch (buffTypeId)
				{
					case BuffTypeID.BOMB_ADD_SCORE:
						AddNormalScoreByBomb(item, buff);
						break;
					case BuffTypeID.BLOCK_ADD_SCORE:
						AddNormalScoreByBlock(item, buff);
						break;
					case BuffTypeID.COLOR_ADD_SCORE:
						AddNormalScoreByColor(item, buff);
						break;
					case BuffTypeID.COMPANION_ADD_SCORE:
						AddNormalScoreByCompanion(item, buff);
						break;
					case BuffTypeID.ADD_ALL_NORMAL_SCORE:
						AddNormalScoreByAll(item, buff);
						break;
				}
			}
			// This runs after the buffs, so the amount credited to score.amountBySkill already
			// includes their bonuses. An item with Companion_Skill_Add counts even when neither
			// companion flag is set.
			if (isCompanionSkill || item.HasComponent(CId.Companion_Skill_Add))
			{
				var scoringValue = item.GetComponent<ScoringValue>(CId.ScoringValue);
				score.amountBySkill += scoringValue.amount;
			}
		}
		
		//造成消除层数分(触发不花费回合)
		public void UpdateLayerScore(Entitas.Entity item)
		{
			// Layer-scoring counterpart of UpdateNormalScore. It has no ADD_ALL_NORMAL_SCORE case,
			// and each buff multiplies the item's Score_Scale instead of adding points.
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				switch (buffTypeId)
				{
					case BuffTypeID.BOMB_ADD_SCORE:
						AddLayerScoreByBomb(item, buff);
						break;
					case BuffTypeID.BLOCK_ADD_SCORE:
						AddLayerScoreByBlock(item, buff);
						break;
					case BuffTypeID.COLOR_ADD_SCORE:
						AddLayerScoreByColor(item, buff);
						break;
					case BuffTypeID.COMPANION_ADD_SCORE:
						AddLayerScoreByCompanion(item, buff);
						break;
				}
			}
			if (isCompanionSkill || item.HasComponent(CId.Companion_Skill_Add))
			{
				// Clears driven by the companion flag the item's Score_More BuffArg with isSkill.
				var buffArg = item.EnsureComponent<BuffArg>(CId.Score_More);
				buffArg.isSkill = true;
			}
		}

		public void UpdateItemComponent(Entitas.Entity item, List<int> affectedIndices)
		{
			// Runs for each affected item. The score cases only latch flags that UpdateNormalScore
			// and UpdateLayerScore read later, while the bomb and freeze cases act immediately on
			// this item.
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				switch (buffTypeId)
				{
					case BuffTypeID.FREE_BOOST:
						break;
					case BuffTypeID.BOSS_STUNNED_AT_START:
						break;
					case BuffTypeID.BOSS_DAMAGE_AT_START:
						break;
					case BuffTypeID.BOMB_ADD_SCORE:
						UpdateBombScoreFlag(item, buff);
						break;
					case BuffTypeID.BLOCK_ADD_SCORE:
						UpdateBlockScoreFlag(item, buff);
						break;
					case BuffTypeID.COLOR_ADD_SCORE:
						UpdateColorScoreFlag(item, buff);
						break;
					case BuffTypeID.BOMB_CHARGE:
						AddCompanionChargeByBlock(item, buff);
						break;
					case BuffTypeID.BLOCK_BOMB:
						AddBombByBlock(item, buff);
						break;
					case BuffTypeID.FREEZE_MOVE_BY_BLOCK:
						FreezeMoveByBlock(item, buff);
						break;
					case BuffTypeID.COLOR_CHARGE:
						AddCompanionChargeByColor(item, buff);
						break;
					case BuffTypeID.BLOCK_CHARGE:
						AddCompanionChargeByBlock(item, buff);
						break;
					case BuffTypeID.BLOCK_RANDOM_BOMB:
						AddRandomBombByBlock(item, buff);
						break;
					case BuffTypeID.FREEZE_MOVE_BY_COLOR:
						FreezeMoveByColor(item, buff);
                        break;
				}	
			}
		}
		public void InitGame()
		{
			// Start-of-game pass. MINI_INIT_BOMB places a bomb, and FREEZE_MOVE_AT_START rolls a
			// freeze that the next FreezeMove call spends.
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				switch (buffTypeId)
				{
					case BuffTypeID.MINI_INIT_BOMB:
						InitRandomBomb(buff);
						break;
					case BuffTypeID.FREEZE_MOVE_AT_START:
						FreezeMoveAtStart(buff);
						break;
				}	
			}
		}
		
		private void InitRandomBomb(IBuff buff)
		{
			// Makes at most six attempts. Each attempt picks one random item and either places the
			// bomb or gives up on that pick, so a crowded board can end with no bomb.
			bool flag = true;
			int validTimes = 6;
			while (flag)
			{
				var items = board.FindRandomItemWithComponent(LayerId.Items, 1);
				if (items.Count > 0)
				{
					// Only the first key is examined, because every path through this body ends in
					// break.
					foreach (var key in items.Keys)
					{
						Entitas.Entity item = items[key];
						BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
						if (boardPosition == null)
						{
							break;
						}
						int index = boardPosition.index;
						// An empty or whitespace param_3 aborts only this attempt; the loop still
						// uses up all six tries.
						if (string.IsNullOrEmpty(buff.param_3.Trim()))
						{
							break;
						}

						IList<int> indexList = board.GetNeighborIndices(index);
						// The item's own index is added so the bomb check covers the target cell
						// as well as its neighbours.
						indexList.Add(index);
						if (!HasBomb(indexList))
						{
							initItem.Dispatch(item, buff.param_3, index, 
								new InitItemOptionsVO {initFromLevelData = false});
							flag = false;
						}
						break;
					}
				}

				// Counts down whatever the outcome; after a placement, flag is already false, so
				// the loop ends either way.
				validTimes--;
				if (validTimes <= 0)
				{
					flag = false;
				}
			}
		}

		private bool HasBomb(IList<int> neibors)
		{
			// A null list reports no bomb; empty cells and items without an ItemType are skipped.
			for (int i = 0; neibors != null && i < neibors.Count; i++)
			{
				int index = neibors[i];
				Entitas.Entity entity = board.GetItemAt(LayerId.Items, index);
				if (entity == null)
				{
					continue;
				}
				ItemType type = entity.GetComponent<ItemType>(CId.ItemType);
				if (type == null)
				{
					continue;
				}
				ItemTypeId itemTypeId = type.id;
				// Eight item types count as bombs, and any one of them on the target cell or a
				// neighbour blocks placement.
				if (itemTypeId == ItemTypeId.LineBomb || itemTypeId == ItemTypeId.RoundBomb 
				    || itemTypeId == ItemTypeId.StarBomb || itemTypeId == ItemTypeId.TriLineBomb
				    || itemTypeId == ItemTypeId.RainBullet || itemTypeId == ItemTypeId.DoubleRoundBomb 
				    || itemTypeId == ItemTypeId.RainBomb || itemTypeId == ItemTypeId.RainbowBomb)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces the item with param_3 when its ItemType id equals param_1 and the roll is at or
		/// below param_2. The dispatch targets whatever the Items layer holds at the item's index.
		/// </summary>
		private void AddBombByBlock(Entitas.Entity item, IBuff buff)
		{
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			if (itemType == null)
			{
				return;
			}
			BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
			if (boardPosition == null)
			{
				return;
			}
			int itemTypeId = (int)itemType.id;
			if (itemTypeId == buff.param_1)
			{
				if (string.IsNullOrEmpty(buff.param_3.Trim()))
				{
					return;
				}
				int num = UnityEngine.Random.Range(1, BASE);
				if (num <= buff.param_2)
				{
					Entitas.Entity replaceItem = board.GetItemAt(LayerId.Items, boardPosition.index);
					initItem.Dispatch(replaceItem, buff.param_3, boardPosition.index, 
						new InitItemOptionsVO { initFromLevelData = false });
					return;
				}
			}
		}

		private void AddBombByColor(Combo combo, IBuff buff)
		{
			// A center of 0 or less is treated as having no center, so a combo centered on index 0
			// gets no bomb.
			if (combo.center > 0)
			{
				Entitas.Entity centerItem = board.GetItemAt(LayerId.Items, combo.center);
				ItemColor itemColor = centerItem.GetComponent<ItemColor>(CId.ItemColor);
				if (itemColor == null)
				{
					return;
				}
				BoardPosition boardPosition = centerItem.GetComponent<BoardPosition>(CId.BoardPosition);
				if (boardPosition == null)
				{
					return;
				}
				int itemColorId = (int)itemColor.id;
				// The colour must match param_1 before the roll. The bomb type comes from param_3,
				// and an empty param_3 cancels the placement after a successful roll.
				if (buff.param_1 == itemColorId)
				{
					int num = UnityEngine.Random.Range(1, BASE);
					if (num <= buff.param_2)
					{
						if (string.IsNullOrEmpty(buff.param_3.Trim()))
						{
							return;
						}
						initItem.Dispatch(centerItem, buff.param_3, boardPosition.index,
							new InitItemOptionsVO { initFromLevelData = false });
					}
				}
			}
		}

		private void AddRandomBombByColor(Combo combo, IBuff buff)
		{
			// Works like AddBombByColor but with no BoardPosition check. It dispatches at
			// combo.center with a random type from GetRandomBomb instead of param_3.
			if (combo.center > 0)
			{
				Entitas.Entity centerItem = board.GetItemAt(LayerId.Items, combo.center);
				ItemColor itemColor = centerItem.GetComponent<ItemColor>(CId.ItemColor);
				if (itemColor == null)
				{
					return;
				}
				int itemColorId = (int)itemColor.id;
				if (buff.param_1 == itemColorId)
				{
					int num = UnityEngine.Random.Range(1, BASE);
					if (num <= buff.param_2)
					{
						string itemTpye = GetRandomBomb();
						Entitas.Entity centerItem2 = board.GetItemAt(LayerId.Items, combo.center);
						initItem.Dispatch(centerItem2, itemTpye, combo.center,
							new InitItemOptionsVO { initFromLevelData = false });
					}
				}
			}
		}
		
		private void AddRandomBombByBlock(Entitas.Entity item, IBuff buff)
		{
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			if (itemType == null)
			{
				return;
			}
			BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
			if (boardPosition == null)
			{
				return;
			}
			// Block-matching variant of the random bomb: the ItemType id must equal param_1, and a
			// successful roll then picks a type from GetRandomBomb.
			int itemTypeId = (int)itemType.id;
			if (itemTypeId == buff.param_1)
			{
				int num = UnityEngine.Random.Range(1, BASE);
				if (num <= buff.param_2)
				{
					string itemTpye = GetRandomBomb();
					Entitas.Entity replaceItem = board.GetItemAt(LayerId.Items, boardPosition.index);
					initItem.Dispatch(replaceItem, itemTpye, boardPosition.index,
						new InitItemOptionsVO { initFromLevelData = false });
				}
			}
		}

		private string GetRandomBomb()
		{
			string[] bomb = {"s", "b", "r"};
			// The int overload of Range excludes its max, so indices 0 to 2 come up with equal
			// odds.
			int num = UnityEngine.Random.Range(0, bomb.Length);
			return bomb[num];
		}

		private void AddBombByCombo(Combo combo, IBuff buff)
		{
			// Needs no colour or type match, only a valid center and the param_2 roll, with
			// param_3 as the bomb type. Both COMBO_BOMB and REMOVE4_BOMB use this method.
			if (combo.center > 0)
			{
				Entitas.Entity replaceItem = board.GetItemAt(LayerId.Items, combo.center);
				int num = UnityEngine.Random.Range(1, BASE);
				if (num <= buff.param_2)
				{
					if (string.IsNullOrEmpty(buff.param_3.Trim()))
					{
						return;
					}
					initItem.Dispatch(replaceItem, buff.param_3, combo.center,
						new InitItemOptionsVO { initFromLevelData = false });
				}
			}
		}

		private void UpdateBombScoreFlag(Entitas.Entity item, IBuff buff)
		{
			// Latches once per combo when param_2 is positive and the ItemType id equals param_1.
			// After that, later items skip the check until ResetAtCombo.
			if (hasScoreBomb)
			{
				return;
			}
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			if (itemType == null)
			{
				return;
			}
			int itemTypeId = (int)itemType.id;
			if (itemTypeId == buff.param_1 && buff.param_2 > 0)
			{
				hasScoreBomb = true;
			}
		}
		
		private void AddNormalScoreByBomb(Entitas.Entity item, IBuff buff)
		{
			// Once the latch is set, the bonus applies to every scored item without checking that
			// item's own type.
			if (!hasScoreBomb)
			{
				return;
			}
			AddNormalScore(item, buff);
		}

		private void AddLayerScoreByBomb(Entitas.Entity item, IBuff buff)
		{
			if (!hasScoreBomb)
			{
				return;
			}
			AddLayerScore(item, buff);
		}
		
		private void UpdateColorScoreFlag(Entitas.Entity item, IBuff buff)
		{
			// Sets hasScoreColor when an item's colour equals param_1 and param_2 is positive; the
			// flag stays set until ResetAtCombo.
			if (hasScoreColor)
			{
				return;
			}
			ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
			if (itemColor == null)
			{
				return;
			}
			int itemColorId = (int)itemColor.id;
			if (buff.param_1 == itemColorId && buff.param_2 > 0)
			{
				hasScoreColor = true;
			}
		}

		private void AddNormalScoreByCompanion(Entitas.Entity item, IBuff buff)
		{
			// Either the companion flag or a Companion_Skill_Add component on the item qualifies
			// it for the bonus.
			if (isCompanionSkill)
			{
				AddNormalScore(item, buff);
				return;
			}

			if (item.HasComponent(CId.Companion_Skill_Add))
			{
				AddNormalScore(item, buff);
			}
		}
		
		private void AddNormalScoreByColor(Entitas.Entity item, IBuff buff)
		{
			ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
			if (itemColor == null)
			{
				return;
			}
			int itemColorId = (int)itemColor.id;
			if (buff.param_1 == itemColorId)
			{
				AddNormalScore(item, buff);
			}
		}
		
		private void AddNormalScoreByAll(Entitas.Entity item, IBuff buff)
		{
			// Applies the bonus to every item that has an ItemColor, whatever the colour; items
			// without one get nothing.
			ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
			if (itemColor == null)
			{
				return;
			}
			AddNormalScore(item, buff);
		}

		private void AddLayerScoreByCompanion(Entitas.Entity item, IBuff buff)
		{
			if (isCompanionSkill)
			{
				AddLayerScore(item, buff);
				return;
			}
			
			if (item.HasComponent(CId.Companion_Skill_Add))
			{
				AddLayerScore(item, buff);
			}
		}
		
		private void AddLayerScoreByColor(Entitas.Entity item, IBuff buff)
		{
			ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
			if (itemColor == null)
			{
				return;
			}
			int itemColorId = (int)itemColor.id;
			if (buff.param_1 == itemColorId)
			{
				AddLayerScore(item, buff);
			}
		}
		
		private void UpdateBlockScoreFlag(Entitas.Entity item, IBuff buff)
		{
			if (hasScoreBlock)
			{
				return;
			}
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			if (itemType == null)
			{
				return;
			}
			int itemTypeId = (int)itemType.id;
			if (itemTypeId == buff.param_1 && buff.param_2 > 0)
			{
				hasScoreBlock = true;
			}
		}
		
		private void AddNormalScoreByBlock(Entitas.Entity item, IBuff buff)
		{
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			if (itemType == null)
			{
				return;
			}
			int itemTypeId = (int)itemType.id;
			if (itemTypeId == buff.param_1)
			{
				AddNormalScore(item, buff);
			}
		}

		private void AddLayerScoreByBlock(Entitas.Entity item, IBuff buff)
		{
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			if (itemType == null)
			{
				return;
			}
			int itemTypeId = (int)itemType.id;
			if (itemTypeId == buff.param_1)
			{
				AddLayerScore(item, buff);
			}
		}

		private int GetBaseNormalScore(Entitas.Entity item)
		{
			ScoringValue scoringValue = item.GetComponent<ScoringValue>(CId.ScoringValue);
			if (scoringValue == null)
			{
				return 0;
			}
			return scoringValue.amount;
		}

		private void AddNormalScore(Entitas.Entity item, IBuff buff)
		{
			ScoringValue scoringValue = item.GetComponent<ScoringValue>(CId.ScoringValue);
			if (scoringValue == null)
			{
				return;
			}
			if (buff.param_2 > 0)
			{
				// Integer math truncates. An amount of 7 at param_2 20 gives 7*20/100 = 1, so the
				// amount becomes 8, and very small amounts can gain nothing.
				int moreScore = scoringValue.amount * buff.param_2 / BASE;
				scoringValue.amount += moreScore;
				BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
				if (boardPosition != null)
				{
					// The percentage is also summed onto the BuffArg of the Fields-layer entity in
					// the same cell, so two +20% buffs there record 40.
					Entitas.Entity fieldEntity = board.GetItemAt(LayerId.Fields, boardPosition.index);
					var buffArg = fieldEntity.EnsureComponent<BuffArg>(CId.Score_More);
					buffArg.buff += buff.param_2;
				}
			}
		}
		
		private void AddLayerScore(Entitas.Entity item, IBuff buff)
		{
			IComponent component = item.GetComponent(CId.LayerScoring);
			if (component == null)
			{
				return;
			}
			if (buff.param_2 > 0)
			{
				Score_Scale score_Scale = item.GetComponent<Score_Scale>(CId.Score_Scale);
				if (score_Scale != null)
				{
					// A param_2 of 20 gives 1.2. A current scale below 1, such as 0, is replaced
					// by that value, while a scale of 1.5 is multiplied to 1.8.
					var faceScale = 1 + buff.param_2 / 100f;
					if (score_Scale.scale < 1)
					{
						score_Scale.scale = faceScale;
					}
					else
					{
						score_Scale.scale *= faceScale;
					}
					BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
					if (boardPosition != null)
					{
						Entitas.Entity fieldEntity = board.GetItemAt(LayerId.Fields, boardPosition.index);
						var buffArg = fieldEntity.EnsureComponent<BuffArg>(CId.Score_More);
						buffArg.buff += buff.param_2;
					}
				}
			}
		}

		private void AddCompanionChargeByColor(Entitas.Entity item, IBuff buff)
		{
			if (hasChargeColor)
			{
				return;
			}
			ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
			if (itemColor == null)
			{
				return;
			}
			int itemColorId = (int)itemColor.id;
			if (buff.param_1 == itemColorId)
			{
				hasChargeColor = true;
			}
		}
		
		private void AddCompanionChargeByBlock(Entitas.Entity item, IBuff buff)
		{
			if(hasChargeBlock)
			{
				return;
			}
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			if (itemType == null)
			{
				return;
			}
			int itemTypeId = (int)itemType.id;
			if (itemTypeId == buff.param_1)
			{
				hasChargeBlock = true;
				return;
			}
		}

		public void UpdateBoss(IBoss boss, ItemEvents.Event itemEvent, IObjectives objectives, int damage)
		{
			// Called with a boss hit event. The helpers read and write the event's options, so
			// list order decides whether a stun set by one buff is seen by a later buff in the
			// same pass.
			for (int i = 0; i < avatarPassiveSkill.Count; i++)
			{
				int targetBuffId = avatarPassiveSkill[i];
			
				IBuff buff = buffDic.getBuffById(targetBuffId);
				BuffTypeID buffTypeId = (BuffTypeID)buff.buff_type;
				switch (buffTypeId)
				{
					case BuffTypeID.BOSS_DEFEAT_ADD_SCORE:
						AddScoreByDefeatBoss(boss, itemEvent, buff);
						break;
					case BuffTypeID.BOSS_HIT_CHARGE:
						AddCompanionChargeByHitBoss(boss, itemEvent, buff);
						break;
					case BuffTypeID.BOSS_STUNNED_CHARGE:
						AddCompanionChargeByStunnedBoss(boss, itemEvent, buff);
						break;
					case BuffTypeID.BOSS_STUNNED_DAMAGE:
						AddBossDamageByStunnedBoss(itemEvent, objectives, damage, buff);
						break;
					case BuffTypeID.BOSS_REMOVE4_STUNNED_MORE:
						AddBossStunnedMoreByRemove4(boss, itemEvent, buff);
						break;
					case BuffTypeID.BOSS_BOMB_STUNNED_MORE:
						AddBossStunnedMoreByBomb(boss, itemEvent, buff);
						break;
				}
			}
		}

		private void AddBossStunnedMoreByRemove4(IBoss boss, ItemEvents.Event bossEvent, IBuff buff)
		{
			// Applies only while isFirstCombo is set, which is after UpdateFirstCombo and before
			// the next UpdateCombo.
			if (!isFirstCombo)
			{
				return;
			}
			int num = UnityEngine.Random.Range(1, BASE);
			if (num <= buff.param_2)
			{
				boss.isStunned = true;
				// Writing the stun into the event lets IsStunningEvent, and so the stunned-damage
				// buff, see it later in this pass.
				bossEvent.options["stunned"] = boss.isStunned;
			}
		}

		public void UpdateBombFlag()
		{
			// Set between the combo update and UpdateBoss to enable the bomb stun buff; the next
			// combo update clears it again.
			isBombHit = true;
		}

		private void AddBossStunnedMoreByBomb(IBoss boss, ItemEvents.Event bossEvent, IBuff buff)
		{
			// Rolls only when there was a bomb hit this combo and the boss is already stunned. A
			// successful roll records STUNNED_NUM as 1 in the event.
			if (!isBombHit)
			{
				return;
			}
			if (boss.isStunned)
			{
				int num = UnityEngine.Random.Range(1, BASE);
				if (num <= buff.param_2)
				{
					bossEvent.options["STUNNED_NUM"] = 1;
				}
			}
		}

		private void AddScoreByDefeatBoss(IBoss boss, ItemEvents.Event itemEvent, IBuff buff)
		{
			bool isKillingEvent = IsKillingEvent(itemEvent);
			if(isKillingEvent)
			{
				// Raises each entity that has both ScoringValue and ToBeScored by param_2 percent,
				// truncated; for example, 250 at 10 becomes 275. It also records the percentage on
				// the Fields entity of that cell.
				int[] indices = {CId.ScoringValue, CId.ToBeScored};
				EntityCollection collection = repo.GetCollection(indices);
				foreach (Entitas.Entity item in collection.GetEntities())
				{
					ScoringValue scoringValue = item.GetComponent<ScoringValue>(CId.ScoringValue);
					if (scoringValue != null)
					{
						scoringValue.amount += scoringValue.amount * buff.param_2 / BASE;
						BoardPosition boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
						if (boardPosition != null)
						{
							Entitas.Entity fieldEntity = board.GetItemAt(LayerId.Fields, boardPosition.index);
							var buffArg = fieldEntity.EnsureComponent<BuffArg>(CId.Score_More);
							buffArg.buff += buff.param_2;
						}
					}
				}
			}
		}
	
		private void AddCompanionChargeByHitBoss(IBoss boss, ItemEvents.Event itemEvent, IBuff buff)
		{
			
		}
		
		//虞美人
		private void AddCompanionChargeByStunnedBoss(IBoss boss, ItemEvents.Event itemEvent, IBuff buff)
		{
			bool isStunningEvent = IsStunningEvent(itemEvent);
		}

		private void AddBossDamageByStunnedBoss(ItemEvents.Event itemEvent, IObjectives objectives,
			int damage, IBuff buff)
		{
			bool isStunningEvent = IsStunningEvent(itemEvent);
			if (isStunningEvent)
			{
				// Converting to float keeps the fraction. Damage 5 at param_2 30 adds 30*5f/100 =
				// 1.5 to the Boss objective, plus one BossHit.
				float bossDamageTemp = damage;
				objectives.AddTypeFloat(ItemTypeId.Boss, buff.param_2 * bossDamageTemp / 100);
				objectives.AddType(ItemTypeId.BossHit, 1);
			}
		}

		private bool IsStunningEvent(ItemEvents.Event itemEvent)
		{
			// The options entry must hold a boxed bool, because an unboxing cast throws on any
			// other type.
			return (bool)itemEvent.options["stunned"];
		}
		
		private bool IsKillingEvent(ItemEvents.Event itemEvent)
		{
			// A kill is a hit that takes hitpoints from above zero to zero or below. A start of 3
			// and an end of 0 is a kill, while a start of 0 never is.
			return (int)itemEvent.options["hitpointsStart"] > 0 && !((int)itemEvent.options["hitpoints"] > 0);
		}

		public void UpdateCompanionFlag()
        {
            // Cleared by ResetAtCombo unless the Sp flag is also set, in which case it survives
            // one more reset.
            isCompanionSkill = true;
        }

		public void UpdateCompanionFlagSp()
		{
			isCompanionSkillSp = true;
		}
	}
}
