/*
 * Clears an entity for reuse. It drops the entity from the hinted items and asks its view to
 * remove itself after the entity's destroy delay. It then strips all components. If the view
 * removal throws, the error is logged with the view, level index and item, and the reset still
 * finishes.
 */
using System;
using Entitas;

namespace Alsanor.Hex4
{
    public class ResetItem : strange.extensions.command.impl.Command
    {
        [Inject]
        public Entity item { get; set; }

        [Inject]
        public IHint hint { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        public override void Execute()
        {
            if (hint.hintedItems.Contains(item))
            {
                hint.hintedItems.Remove(item);
            }

            if (item.HasComponent(CId.ViewComponent))
            {
                var viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
                if (viewComponent.view != null)
                {
                    try{
                        // EnsureComponent adds a Delay if the entity has none. RemoveAllComponents
                        // below discards it again.
                        viewComponent.view.Remove(item.EnsureComponent<Delay>(CId.DelayDestroy).delay);
                    }
                    catch
                    {
                        Log.Error(string.Concat(new object[] { "ResetItem component view Remove  ", viewComponent.view, " level number ", levelList.currentLevelIndex, " item ", item.ToString() }), string.Empty);
                    }
                }
            }

            // This runs even when the view removal threw, so the entity always ends up with no
            // components.
            item.RemoveAllComponents();
        }
    }
}
