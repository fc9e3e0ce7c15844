using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// HitItemSignal payload: the entity to hit and whether the hit destroys it outright.
    /// </summary>
    public class HitItem : Command
    {
        [Inject]
        public Entity item { get; set; }

        [Inject]
        public bool destroy { get; set; }

        [Inject]
        public HitItemHelper hitItemHelper { get; set; }

        override public void Execute()
        {
            hitItemHelper.Execute(item, destroy);
        }
    }
}
