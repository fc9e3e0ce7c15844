// Stand-in for Entitas (2014 core): EntityCollection, the live set of entities one matcher accepts.
using System.Collections.Generic;

namespace Entitas
{
    public delegate void EntityCollectionChange(EntityCollection collection, Entity entity);

    public class EntityCollection
    {
        public event EntityCollectionChange OnEntityAdded;
        public event EntityCollectionChange OnEntityRemoved;

        private readonly IEntityMatcher _matcher;
        private readonly LinkedList<Entity> _entities = new LinkedList<Entity>();
        private readonly Dictionary<Entity, LinkedListNode<Entity>> _nodes = new Dictionary<Entity, LinkedListNode<Entity>>();
        private Entity[] _entitiesCache;

        public EntityCollection(IEntityMatcher matcher)
        {
            _matcher = matcher;
        }

        public bool isEmpty { get { return _entities.Count == 0; } }

        /// <summary>
        /// Snapshot in insertion order; changes made while iterating it show in the next call.
        /// </summary>
        public Entity[] GetEntities()
        {
            if (_entitiesCache == null)
            {
                _entitiesCache = new Entity[_entities.Count];
                _entities.CopyTo(_entitiesCache, 0);
            }
            return _entitiesCache;
        }

        public void AddEntityIfMatching(Entity entity)
        {
            if (_matcher.Matches(entity))
            {
                AddEntity(entity);
            }
        }

        internal void HandleEntity(Entity entity)
        {
            if (_matcher.Matches(entity))
            {
                AddEntity(entity);
            }
            else
            {
                RemoveEntity(entity);
            }
        }

        public void AddEntity(Entity entity)
        {
            if (_nodes.ContainsKey(entity))
            {
                return;
            }
            _nodes.Add(entity, _entities.AddLast(entity));
            _entitiesCache = null;
            if (OnEntityAdded != null)
            {
                OnEntityAdded(this, entity);
            }
        }

        public void RemoveEntity(Entity entity)
        {
            LinkedListNode<Entity> node;
            if (!_nodes.TryGetValue(entity, out node))
            {
                return;
            }
            _nodes.Remove(entity);
            _entities.Remove(node);
            _entitiesCache = null;
            if (OnEntityRemoved != null)
            {
                OnEntityRemoved(this, entity);
            }
        }

        /// <summary>
        /// A member whose component was replaced is reported as removed and added again; its
        /// place in the order is kept.
        /// </summary>
        public void ReplaceEntity(Entity entity)
        {
            if (!_nodes.ContainsKey(entity))
            {
                AddEntityIfMatching(entity);
                return;
            }
            if (OnEntityRemoved != null)
            {
                OnEntityRemoved(this, entity);
            }
            if (OnEntityAdded != null)
            {
                OnEntityAdded(this, entity);
            }
        }
    }
}
