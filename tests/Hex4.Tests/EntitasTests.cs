using System.Collections.Generic;
using Alsanor.Hex4;
using Entitas;
using strange.extensions.injector.impl;
using Xunit;

namespace Hex4.Tests
{
    public class EntitasTests
    {
        class TriggeredCollector : IReactiveSubEntitySystem
        {
            public readonly List<List<Entity>> batches = new List<List<Entity>>();

            public IEntityMatcher GetTriggeringMatcher()
            {
                return EntityMatcher.AllOf(new int[] { CId.Triggered });
            }

            public EntityCollectionEventType GetEventType()
            {
                return EntityCollectionEventType.OnEntityAdded;
            }

            public void Execute(List<Entity> entities)
            {
                batches.Add(new List<Entity>(entities));
            }
        }

        [Fact]
        public void ReactiveSystemHandsOverEachCollectedEntityOnceAndThenClears()
        {
            EntityRepository repo = new EntityRepository(CId.count);
            TriggeredCollector collector = new TriggeredCollector();
            ReactiveEntitySystem system = new ReactiveEntitySystem(repo, collector);
            Entity first = repo.GetEntityFromPool();
            Entity second = repo.GetEntityFromPool();

            second.AddComponent(CId.Triggered);
            first.AddComponent(CId.Triggered);
            first.RemoveComponent(CId.Triggered);
            first.AddComponent(CId.Triggered);
            repo.GetEntityFromPool().AddComponent(CId.Activated);
            system.Execute();
            system.Execute();

            Assert.Single(collector.batches);
            Assert.Equal(new List<Entity> { second, first }, collector.batches[0]);
        }

        [Fact]
        public void Hex4SystemProcessesItsEntitiesWhileTheyLeaveItsCollection()
        {
            InjectionBinder binder = new InjectionBinder();
            binder.Bind<IEntityCache>().To<EntityCache>().ToSingleton();
            binder.Bind<ActivateTriggeredSystem>().To<ActivateTriggeredSystem>();
            IEntityCache cache = binder.GetInstance<IEntityCache>();
            Entity a = cache.CreateEntity();
            Entity b = cache.CreateEntity();
            a.AddComponent(CId.Triggered);
            b.AddComponent(CId.Triggered);
            ActivateTriggeredSystem system = binder.GetInstance<ActivateTriggeredSystem>();

            Assert.False(system.isEmpty);
            system.Execute();

            Assert.True(system.isEmpty);
            Assert.True(a.HasComponent(CId.Activated) && b.HasComponent(CId.Activated));
            Assert.False(a.HasComponent(CId.Triggered) || b.HasComponent(CId.Triggered));
            Assert.Equal(new[] { a, b }, cache.GetCollection(new int[] { CId.Activated }).GetEntities());
        }
    }
}
