/*
 * Turns each entity carrying Triggered into an Activated one, removing Triggered first so that one
 * trigger produces exactly one activation.
 */
using Entitas;

namespace Alsanor.Hex4 {

    public class ActivateTriggeredSystem : Hex4System {

        protected override int[] GetTypeIds(){
            return new int[]{ CId.Triggered };
        }

        protected override void Process(Entity item){
            item.RemoveComponent(CId.Triggered);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
