/*
 * Runs three steps in a fixed order. It dispatches the signal that requests passive-skill item
 * modification, then refreshes the score-and-objectives UI and then the moves UI, each through its
 * injected helper.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class InitPassiveSkillData : Command
    {
        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData { get; set; }

        [Inject]
        public PassiveSkillModifyItemSignal passiveSkillModifyItem { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IAvatarItemDic avataritemDic { get; set; }

        [Inject]
        public UpdateMovesUIHelper updateMovesUIHelper { get; set; }

        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        public override void Execute()
        {
            // Dispatched first, so the modification request comes before both UI refreshes.
            passiveSkillModifyItem.Dispatch();
            updateScoreAndObjectivesUIHelper.Execute();
            updateMovesUIHelper.Execute();
        }
    }
}
