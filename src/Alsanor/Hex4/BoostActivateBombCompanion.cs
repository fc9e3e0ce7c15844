/*
 * Turns the chosen cell into a single bomb through the item factory and adds Activated to it.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4 {
    public class BoostActivateBombCompanion : BoostPlaceSpecialCompanion
    {
        public BoostActivateBombCompanion ()
        {
        }

        protected override void InitSpecial (Entity item, int index)
        {
            itemFactory.InitSkillBombOne(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
