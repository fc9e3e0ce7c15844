/*
 * Adapts a reactive subsystem into a per-frame system. The constructor looks up the collection for
 * the subsystem's triggering matcher. It subscribes to that collection's added events, removed
 * events or both, as the subsystem's event type asks. Every event adds the entity to a collected
 * set. Execute hands the collected list to the subsystem and then clears it, and does nothing when
 * nothing was collected.
 */
using ToolKit;

namespace Entitas
{
    public class ReactiveEntitySystem : IEntitySystem
    {
        private readonly IReactiveSubEntitySystem _subsystem;
        protected readonly ListSet<Entity> _collectedEntites;

        public ReactiveEntitySystem(EntityRepository repo, IReactiveSubEntitySystem subSystem)
        {
            _subsystem = subSystem;
            _collectedEntites = new ListSet<Entity>();

            var collection = repo.GetCollection(subSystem.GetTriggeringMatcher());
            var eventType = subSystem.GetEventType();
            // Any other event type leaves the system unsubscribed, so Execute never calls the
            // subsystem.
            if (eventType == EntityCollectionEventType.OnEntityAdded)
            {
                collection.OnEntityAdded += addEntity;
            }
            else if (eventType == EntityCollectionEventType.OnEntityRemoved)
            {
                collection.OnEntityRemoved += addEntity;
            }
            else if (eventType == EntityCollectionEventType.OnEntityAddedOrRemoved)
            {
                collection.OnEntityAdded += addEntity;
                collection.OnEntityRemoved += addEntity;
            }
        }

        public IReactiveSubEntitySystem subsystem { get { return _subsystem; } }

        void addEntity(EntityCollection collection, Entity entity)
        {
            _collectedEntites.Add(entity);
        }

        public void Execute()
        {
            if (_collectedEntites.Count > 0)
            {
                _subsystem.Execute(_collectedEntites.list);
                _collectedEntites.Clear();
            }
        }
    }

}
