/*
 * Execution goes through RandomReplaceItem, whose only action is calling InitGame on the injected
 * game-side passive-skill data.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class PassiveSkillModifyItem : Command
    {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public InitItemSignal initItem { get; set; }
        [Inject]
        public IItemFactory itemFactory { get; set; }
        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData { get; set; }
        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillData_Game { get; set; }
        public override void Execute()
        {
			RandomReplaceItem();
        }
		void RandomReplaceItem()
		{
			passiveSkillData_Game.InitGame();
		}
    }
}
