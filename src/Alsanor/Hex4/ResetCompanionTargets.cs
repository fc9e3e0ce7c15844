/*
 * Undoes target marking for tutorial-layer entities that have an Opacity component. Each one fades
 * to fully transparent over 0.2 seconds and loses its input blocking.
 */
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ResetCompanionTargets : Command
    {
        [Inject] public IBoard board { get; set; }

        [Inject] public ITutorial tutorial { get; set; }

        public override void Execute()
        {
            for (int i = 0; i < board.count; i++)
            {
                Entity item = board.GetItemAt(LayerId.Tutorial, i);

                // Tutorial entities without Opacity keep their input blocking.
                if (item.HasComponent(CId.Opacity))
                {
                    Opacity opacity = item.GetComponent<Opacity>(CId.Opacity);
                    opacity.tweenTime = 0.2f;
                    opacity.alpha = 0.0f;
                    item.EnsureComponent(CId.UpdateOpacity);
                    item.RemoveComponent(CId.InputBlocking);
                }
            }
        }
    }
}
