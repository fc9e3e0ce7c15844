/*
 * Sets up the companion for the current level: its required charge, whether it can be cancelled,
 * tap input, skill type and id, and description key. It then dispatches
 * SetNewCompanionColorSignal. The private helpers map a skill record or localization keys onto the
 * companion, the level and the settings.
 */
using System;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class InitCompanion : Command
	{
		#region dependencies
		
		[Inject]
		public IUser user { get; set; }
		
		[Inject]
		public ICharacterInfoList characterInfoList { get; set; }
		
		[Inject]
		public ICharacterInfoList avatarInfoList { get; set; }
		
		[Inject]
		public ISkillDic skillDic { get; set; }
		
		[Inject]
		public IAvatarItemDic itemDic { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public ILevel level { get; set; }
		
		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public ISettings settings { get; set; }
		
		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public SetNewCompanionColorSignal setNewCompanionColor { get; set; }

		[Inject]
		public IMiniCharDic miniDic { get; set; }
		
		[Inject]
		public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

		#endregion
		
		public InitCompanion()
		{
		}

		override public void Execute()
		{	
			// Clamped to at least 1, so a level value of 0 or -3 becomes 1.
			companion.requiredCharge = Math.Max(this.level.companionRequiredCharge, 1);
			// With a threshold of 5, index 4 is not cancelable and index 5 is.
			companion.isCancelable = levelList.currentLevelIndex >= settings.companionNotCancelableUntil;
            companion.inputType = CompanionInputType.Tap;
			// The level's companion type is overwritten with S_ReplaceBomb, and the skill id
			// becomes that enum value cast to int.
			level.companionType = CompanionTypeId.S_ReplaceBomb;
			companion.skillID = (int)level.companionType;
            SetDescriptionLocalizationKey("skill_desc");
			setNewCompanionColor.Dispatch ();
		}
		
		private void SetCompanionType(ISkill skill)
		{
			level.companionType = (CompanionTypeId)skill.skill_type;
			companion.skillID = skill.id;
			companion.requiredCharge = Math.Max(skill.charge, 1);
			// Only Snake and RowBurster copy param_1 into settings, and other types leave settings
			// unchanged.
			switch (level.companionType)
			{
			case CompanionTypeId.Snake:
				this.settings.snakeMaxSteps = skill.param_1;
				break;
			case CompanionTypeId.RowBurster:
				this.settings.rowBursterNum = skill.param_1;
				break;
			default:
				break;
			}
		} 
		
		private void SetDescriptionLocalizationKey(string key)
		{
			companion.descriptionLocalizationKey = key;
		} 
		
		private void SetRunningLocalizationKey(string singular, string plural)
		{
			companion.runningLocalizationKey = new LocalizationService.LocalizationKey(singular, plural);
		} 
		
		private void SetMovesAmount(int movesAmount)
		{
			companion.movesAmount = movesAmount;
		} 
	}
}
