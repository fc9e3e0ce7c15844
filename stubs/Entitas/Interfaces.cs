// Stand-in for Entitas (2014 core): component, matcher and system interfaces.
using System.Collections.Generic;

namespace Entitas
{
    public interface IComponent
    {
    }

    public interface IEntityMatcher
    {
        int[] indices { get; }

        bool Matches(Entity entity);
    }

    public interface IEntitySystem
    {
        void Execute();
    }

    public interface IReactiveSubEntitySystem
    {
        IEntityMatcher GetTriggeringMatcher();

        EntityCollectionEventType GetEventType();

        void Execute(List<Entity> entities);
    }

    public enum EntityCollectionEventType
    {
        None,
        OnEntityAdded,
        OnEntityRemoved,
        OnEntityAddedOrRemoved
    }
}
