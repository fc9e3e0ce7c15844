// Stand-in for Entitas (2014 core): EntityRepository, entity pool and cached collections per matcher.
using System.Collections.Generic;

namespace Entitas
{
    public class EntityRepository
    {
        private readonly int _totalComponents;
        private readonly HashSet<Entity> _entities = new HashSet<Entity>();
        private readonly Stack<Entity> _pool = new Stack<Entity>();
        private readonly Dictionary<IEntityMatcher, EntityCollection> _collections = new Dictionary<IEntityMatcher, EntityCollection>();
        private readonly List<EntityCollection>[] _collectionsForIndex;
        private ulong _creationIndex;

        public EntityRepository(int totalComponents)
        {
            _totalComponents = totalComponents;
            _collectionsForIndex = new List<EntityCollection>[totalComponents];
        }

        public Entity GetEntityFromPool()
        {
            var entity = _pool.Count > 0 ? _pool.Pop() : new Entity(_totalComponents);
            entity.creationIndex = _creationIndex++;
            entity.OnComponentAdded += onComponentAddedOrRemoved;
            entity.OnComponentRemoved += onComponentAddedOrRemoved;
            entity.OnComponentReplaced += onComponentReplaced;
            _entities.Add(entity);
            return entity;
        }

        /// <summary>
        /// Strips the entity so every collection drops it, then keeps it for reuse. An entity that
        /// is not live in this repository is left alone.
        /// </summary>
        public void PushToPool(Entity entity)
        {
            if (!_entities.Remove(entity))
            {
                return;
            }
            entity.RemoveAllComponents();
            entity.OnComponentAdded -= onComponentAddedOrRemoved;
            entity.OnComponentRemoved -= onComponentAddedOrRemoved;
            entity.OnComponentReplaced -= onComponentReplaced;
            _pool.Push(entity);
        }

        /// <summary>
        /// One collection per matcher (by matcher equality); a new one starts with the live
        /// entities that match, oldest first.
        /// </summary>
        public EntityCollection GetCollection(IEntityMatcher matcher)
        {
            EntityCollection collection;
            if (_collections.TryGetValue(matcher, out collection))
            {
                return collection;
            }

            collection = new EntityCollection(matcher);
            var matching = new List<Entity>();
            foreach (var entity in _entities)
            {
                if (matcher.Matches(entity))
                {
                    matching.Add(entity);
                }
            }
            matching.Sort((a, b) => a.creationIndex.CompareTo(b.creationIndex));
            foreach (var entity in matching)
            {
                collection.AddEntity(entity);
            }

            _collections.Add(matcher, collection);
            foreach (int index in matcher.indices)
            {
                if (_collectionsForIndex[index] == null)
                {
                    _collectionsForIndex[index] = new List<EntityCollection>();
                }
                _collectionsForIndex[index].Add(collection);
            }
            return collection;
        }

        void onComponentAddedOrRemoved(Entity entity, int index, IComponent component)
        {
            var collections = _collectionsForIndex[index];
            if (collections == null)
            {
                return;
            }
            for (int i = 0; i < collections.Count; i++)
            {
                collections[i].HandleEntity(entity);
            }
        }

        void onComponentReplaced(Entity entity, int index, IComponent component)
        {
            var collections = _collectionsForIndex[index];
            if (collections == null)
            {
                return;
            }
            for (int i = 0; i < collections.Count; i++)
            {
                collections[i].ReplaceEntity(entity);
            }
        }
    }
}
