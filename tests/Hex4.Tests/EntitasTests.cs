/*
 * Checks that the system resolved through a strange injection binder processes both triggered
 * entities from a shared cache, so each leaves its collection and gains Activated.
 */
using Alsanor.Hex4;
using Entitas;
using strange.extensions.injector.impl;
using Xunit;

namespace Hex4.Tests
{
    public class EntitasTests
    {
        [Fact]
        public void Hex4SystemProcessesItsEntitiesWhileTheyLeaveItsCollection()
        {
            InjectionBinder binder = new InjectionBinder();
            // Bound as a singleton, so each GetInstance of IEntityCache returns this same cache.
            binder.Bind<IEntityCache>().To<EntityCache>().ToSingleton();
            binder.Bind<ActivateTriggeredSystem>().To<ActivateTriggeredSystem>();
            IEntityCache cache = binder.GetInstance<IEntityCache>();
            Entity a = cache.CreateEntity();
            Entity b = cache.CreateEntity();
            a.AddComponent(CId.Triggered);
            b.AddComponent(CId.Triggered);
            ActivateTriggeredSystem system = binder.GetInstance<ActivateTriggeredSystem>();

            Assert.False(system.isEmpty);
            // One Execute is enough to empty the collection.
            system.Execute();

            Assert.True(system.isEmpty);
            Assert.True(a.HasComponent(CId.Activated) && b.HasComponent(CId.Activated));
            Assert.False(a.HasComponent(CId.Triggered) || b.HasComponent(CId.Triggered));
            // Assert.Equal compares sequences, so the Activated collection must list a before b,
            // in creation order.
            Assert.Equal(new[] { a, b }, cache.GetCollection(new int[] { CId.Activated }).GetEntities());
        }
    }
}
