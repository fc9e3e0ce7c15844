/*
 * Creates and destroys Entitas entities, returns collections by component type ids, and exposes
 * the repository.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public interface IEntityCache
    {
        Entity CreateEntity();
        void DestroyEntity(Entity item);

        EntityCollection GetCollection(int[] typeIds);

        EntityRepository repo { get; }
    }
}
