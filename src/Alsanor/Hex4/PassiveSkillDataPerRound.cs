/*
 * Applies the round's passive buffs at several points of play. passiveSkillID holds buff ids. Each
 * public method walks that list, looks up every buff through buffDic, casts buff_type, and acts
 * only on the buff types it handles, skipping the rest. Percent values in buff parameters are
 * divided by BASE or 100, so 20 means 20 percent. The methods change the round, board, score,
 * companion or objectives passed in.
 */
using System.Collections.Generic;
using Alsanor.Utils;
using Entitas;

namespace Alsanor.Hex4
{
	public class PassiveSkillDataPerRound:IPassiveSkillDataPerRound
	{
		private const int BASE = 100;

		[Inject]
		public IBuffDic buffDic {get;set;}

		[Inject]
		public IUser user { get; set;}

		[Inject]
		public IGameConfig gameConfig { get; set;}

		[Inject]
		public ILevelList levelList { get; set;}

		[Inject]
		public ICustomLevelDic customLevelDic { get; set;}

		[Inject]
		public ISkillDic skillDic { get; set; }


		private List<int> _passiveSkillID = new List<int> ();
		public List<int> passiveSkillID {
			get
			{
				return _passiveSkillID;
			}
		}

		/// <summary>
		/// isGoldBonus, firstLuckyBonus and the underscore-named references are public slots that
		/// this class does not read.
		/// </summary>
		public bool isGoldBonus { get; set; }
	    
		public bool firstLuckyBonus  { get; set; }

		public IBoard _board{get;set;}
		public InitItemSignal _initItemSignal{get;set;}
		public IRound _round{get;set;}
		public ICompanion _companion{get;set;}
		public IObjectives _objective{get;set;}
		public IBoss _boss{get;set;}

		public PassiveSkillDataPerRound()
		{
		}

		public void Clear()
		{
			passiveSkillID.Clear ();
		}

		/// <summary>
		/// Raises the round's move limit once for each ADD_MOVE buff.
		/// </summary>
		public void InitRound(IRound round)
		{
			for (int i=0;i<passiveSkillID.Count;i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;

				switch (bt) {
				case BuffTypeID.ADD_MOVE:
					{
						AddMoves (round, buff);
					}
					break;
				default:
					continue;

				}

			}
		}

		private void AddMoves(IRound round, IBuff buff)
		{					
			// Zero or negative param_1 leaves maxMoves unchanged.
			if (buff.param_1 > 0) {
				round.maxMoves += buff.param_1;
			}
		}

		public void InitBaord(IBoard board, InitItemSignal initItem)
		{
			for (int i=0;i<passiveSkillID.Count;i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;

				switch (bt) {
				case BuffTypeID.INIT_BOMB:
					{
						InitBomb (board, initItem,buff);
					}
					break;
				default:
					continue;

				}

			}
		}

		/// <summary>
		/// For each random Candy4 item the board returns, dispatches the init signal with param_3
		/// as the item name and initFromLevelData set.
		/// </summary>
		private void InitBomb(IBoard board, InitItemSignal initItem, IBuff buff)
		{
			Dictionary<int,Entity> itemToSpawn = board.FindRandomItemWithComponent 
				(LayerId.Items, CId.Candy4);

			foreach (int index in itemToSpawn.Keys)
			{

				string itemName = buff.param_3;
				Entity itemEntity = itemToSpawn[index];

				initItem.Dispatch(itemEntity, itemName, index, new InitItemOptionsVO
					{initFromLevelData = true});                
			}
		}

		/// <summary>
		/// Raises score.amount by param_1 percent for each ADD_SCORE buff, using integer division.
		/// Each buff reads the amount already raised, so two 20 percent buffs take 250 to 300, then
		/// 360.
		/// </summary>
		public void AddScore(IScore score)
		{
			for (int i=0;i<passiveSkillID.Count;i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;

				switch (bt) {
				case BuffTypeID.ADD_SCORE:
					{
						if (score.amount > 0) {
							int tempScore = score.amount;
							score.amount += tempScore * buff.param_1 / BASE;
						}

					}
					break;
				default:
					continue;
				}
			}
		}

		/// <summary>
		/// Each ADD_SCORE buff adds param_1 percent of the unchanged oldValue. For example, 250
		/// with two 20 percent buffs gives 350. Non-positive values are returned as given.
		/// </summary>
		public int GetRTScore(int oldValue)
		{
			int ret = oldValue;
			for (int i=0;i<passiveSkillID.Count;i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;

				if (bt != BuffTypeID.ADD_SCORE) {
					continue;
				} else {
					if (oldValue > 0) {
						ret += oldValue * buff.param_1 / BASE;
					}
				}

			}

			return ret;
		}

		/// <summary>
		/// Charge for a companion that is not Ready. INIT_SKILL_CHARGE sets the charge and
		/// INIT_ADD_SKILL_CHARGE adds to it. For example, a requiredCharge of 80 and a param_1 of
		/// 25 give 20.
		/// </summary>
		public void InitCharge(ICompanion companion)
		{
			for (int i=0;i<passiveSkillID.Count;i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;
				int param1 = 0;
				switch (bt) {
				case BuffTypeID.INIT_SKILL_CHARGE:		
					param1 = buff.param_1;
					if (param1 > 0 && companion.state != CompanionState.Ready) {
						
						float t = companion.requiredCharge * param1 / 100f;
						companion.currentCharge = t;
						companion.state = CompanionState.Charging;
					}
					break;
				case BuffTypeID.INIT_ADD_SKILL_CHARGE:
					param1 = buff.param_1;
					if (param1 > 0 && companion.state != CompanionState.Ready) {

						float t = companion.requiredCharge * param1 / 100f;
						companion.currentCharge += t;
						companion.state = CompanionState.Charging;
					}
					break;
				default:
					continue;
				}

			}
		}

		public void AddCharge(ICompanion companion, float chargeNum)
		{
			for (int i=0;i<passiveSkillID.Count;i++)
			{
				int id = passiveSkillID[i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;
				int param1 = 0;
				switch (bt) {
				case BuffTypeID.ADD_SKILL_CHARGE:		
					param1 = buff.param_1;
					if (param1 > 0) {
						// chargeNum is reassigned, so any later ADD_SKILL_CHARGE buff in the list
						// scales the already scaled value. For example, 10 at 50 percent adds 5.
						chargeNum = (chargeNum * param1 / 100);
						companion.currentCharge += chargeNum;
					}
					break;
				default:
					continue;
				}

			}
		}

		public void UpdateBossAtStart(IBoard board, IBoss boss, IObjectives objectives)
		{
			for (int i = 0; i < passiveSkillID.Count; i++) {
				int id = passiveSkillID [i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;

				switch (bt) {
				case BuffTypeID.BOSS_DAMAGE_AT_START:
					{
						BossDamageAtStart (objectives, buff);
					}
					break;
				default:
					continue;

				}
			}
		}

		public void UpdateBoss(IObjectives objectives, int damage)
		{
			for (int i = 0; i < passiveSkillID.Count; i++) {
				int id = passiveSkillID [i];
				IBuff buff = this.buffDic.getBuffById (id);
				BuffTypeID bt = (BuffTypeID)buff.buff_type;

				switch (bt) {
				case BuffTypeID.ADD_BOSS_HURT:
					{
						AddBossHurt (objectives, damage,buff);
					}
					break;
				default:
					continue;

				}
			}
		}

		private void BossStunnedAtStart(IBoard board, IBoss boss, IBuff buff)
		{
			Entity pivotEntity = board.FindFirstItemWithComponent(
				LayerId.Items, CId.BossPivot);

			if (pivotEntity != null && boss.currentBoss != null) {

				var itemEvent = AddItemEventDamage(boss,boss.currentBoss, pivotEntity, 0 ,0);
				boss.isStunned = true;
				itemEvent.options ["STUNNED_NUM"] = buff.param_2;
			}
		}

		/// <summary>
		/// Builds a HitpointsChanged event with the hitpoint and stunned options, delays it
		/// relative to delayItem, and appends it to the item's ItemEvents component.
		/// </summary>
		private ItemEvents.Event AddItemEventDamage(IBoss boss , Entity item, Entity delayItem, int hitpoints, int hitpointsStart)
		{
			boss.isStunned = true;
			var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			var itemEvent = new ItemEvents.Event {
				id = ItemEventId.HitpointsChanged
			};
			itemEvent.options ["hitpointsStart"] = hitpointsStart;
			itemEvent.options ["hitpoints"] = hitpoints;
			itemEvent.options ["stunned"] = true;
			itemEvent.AddBaseDelay (delayItem);
			events.events.Add (itemEvent);
			return itemEvent;
		}

		/// <summary>
		/// Acts only when the level names a boss, the config has data for it, and Boss is a type
		/// winning condition. It then records param_2 percent of the boss hitpoints as Boss
		/// progress plus one BossHit. For example, 1000 hitpoints at 10 percent gives 100.
		/// </summary>
		private void BossDamageAtStart(IObjectives objectives, IBuff buff)
		{        
			ILevel nowLevel = this.levelList.level;
			if (!string.IsNullOrEmpty(nowLevel.bossName)) {        
				BossData bossData = gameConfig.GetBoss (nowLevel.bossName);
				if (bossData != null) {
					List<ItemTypeId> keys = new List<ItemTypeId> (nowLevel.typeWinningConditions.Keys);
					foreach (ItemTypeId key in keys) {
						if (key == ItemTypeId.Boss) {
							int mainHitpoints = bossData.hitpoints;
							int hitpoints = mainHitpoints * buff.param_2 / BASE;
							objectives.AddType (ItemTypeId.Boss, hitpoints);
							objectives.AddType (ItemTypeId.BossHit, 1);
						}
					}
				}
			}
		}

		private void AddBossHurt(IObjectives objectives, int damage, IBuff buff)
		{
			// Converting to float keeps fractions. For example, 7 damage at 30 percent adds 2.1 to
			// the float tally, which GetTypeCount later truncates.
			float tempDamage = damage;
			objectives.AddTypeFloat (ItemTypeId.Boss, buff.param_1 * tempDamage / 100);
			objectives.AddType (ItemTypeId.BossHit, 1);
		}
	}
}
