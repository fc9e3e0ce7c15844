/*
 * Resolves an activated color-solving item. It hits the item's cell, then runs SolveColorsHelper
 * on the activation color with 2.0 as its last argument. A lightning bolt effect is shown over the
 * indices the helper fills, and the item is marked for destruction. Stone bombs are instead kept
 * with ColorSolving and without Activated or Damage, and are counted toward objectives.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;
using strange.extensions.signal.impl;
using Prineza;
namespace Alsanor.Hex4 {

    public class ColorSolvingSystem : ColorHandlingSystem {

        [Inject]
        public SolveColorsHelper solveColors {
            get;
            set;
        }

        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public ShowLightningBoltEffectSignal showLightningBoltEffectSignal{
            get;
            set;}

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game{get;set;}

        [Inject]
        public IItemHelper itemHelper{get;set;}

        [Inject]
        public IObjectives objectives {
            get;
            set;
        }




        protected override int[] GetTypeIds() {
            return new int[]{CId.BoardPosition, CId.ColorSolving, CId.Activated};
        }

        protected override void Process(Entity item) {
            HitItem(item);

            item.RemoveComponent(CId.ColorSolving);

            // Read after ColorSolving is removed but while Activated is still present, as
            // GetColorId requires.
            ColorId colorId = GetColorId(item);

            List<int> indices = new List<int> ();
            ReturnValue<ColorId> colorIdRet = new ReturnValue<ColorId> ();
            colorIdRet.value = colorId;
            solveColors.Execute(colorIdRet, indices, 2.0f);
            // The helper can change the color through the ReturnValue; the bolt effect uses
            // whatever value it leaves there, together with the indices list it filled.
            colorId = colorIdRet.value;
            showLightningBoltEffectSignal.Dispatch(ItemEventId.Activated, item, indices, colorId);

            item.EnsureComponent<Damage>(CId.Damage).destroy = true;

            // A stone bomb gets ColorSolving back and loses Activated and Damage, so it stays on
            // the board; each solve counts one of its type toward the objectives.
            if(itemHelper.IsStoneBomb(item))
            {
                item.EnsureComponent(CId.ColorSolving);
            
                item.RemoveComponent(CId.Activated);

                item.RemoveComponent(CId.Damage);

                ItemType type = item.GetComponent<ItemType>(CId.ItemType);
                objectives.AddType(type.id, 1);

            }
        }
    }

}
