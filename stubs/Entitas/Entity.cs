// Stand-in for Entitas (2014 core): Entity, a fixed array of components indexed by int id.
using System.Text;
using Alsanor.Hex4;

namespace Entitas
{
    public class Entity
    {
        public delegate void EntityChange(Entity entity, int index, IComponent component);

        public event EntityChange OnComponentAdded;
        public event EntityChange OnComponentRemoved;
        public event EntityChange OnComponentReplaced;

        private readonly IComponent[] _components;

        public Entity(int totalComponents)
        {
            _components = new IComponent[totalComponents];
        }

        public ulong creationIndex { get; internal set; }

        public void AddComponent(int index, IComponent component)
        {
            if (_components[index] != null)
            {
                throw new EntityAlreadyHasComponentException(
                    "Cannot add component " + component + " to " + this + ".", index);
            }
            _components[index] = component;
            if (OnComponentAdded != null)
            {
                OnComponentAdded(this, index, component);
            }
        }

        /// <summary>
        /// Flag component: the shared empty DefaultComponent; setting a flag that is set already
        /// changes nothing, as the callers expect (e.g. UpdateScreenPosition after a switch).
        /// </summary>
        public void AddComponent(int index)
        {
            if (_components[index] == null)
            {
                AddComponent(index, DefaultComponent.instance);
            }
        }

        /// <summary>
        /// Always a fresh T; one already at the index is replaced by it.
        /// </summary>
        public T AddComponent<T>(int index) where T : IComponent, new()
        {
            var component = new T();
            ReplaceComponent(index, component);
            return component;
        }

        public T EnsureComponent<T>(int index) where T : IComponent, new()
        {
            if (_components[index] != null)
            {
                return (T)_components[index];
            }
            var component = new T();
            AddComponent(index, component);
            return component;
        }

        public IComponent EnsureComponent(int index)
        {
            if (_components[index] == null)
            {
                AddComponent(index);
            }
            return _components[index];
        }

        /// <summary>
        /// Null when the entity has no component at the index.
        /// </summary>
        public IComponent GetComponent(int index)
        {
            return _components[index];
        }

        public T GetComponent<T>(int index)
        {
            var component = _components[index];
            return component == null ? default(T) : (T)component;
        }

        public bool HasComponent(int index)
        {
            return _components[index] != null;
        }

        public bool HasComponents(params int[] indices)
        {
            for (int i = 0; i < indices.Length; i++)
            {
                if (_components[indices[i]] == null)
                {
                    return false;
                }
            }
            return true;
        }

        public bool HasAnyComponent(params int[] indices)
        {
            for (int i = 0; i < indices.Length; i++)
            {
                if (_components[indices[i]] != null)
                {
                    return true;
                }
            }
            return false;
        }

        public void RemoveComponent(int index)
        {
            RemoveComponent<IComponent>(index);
        }

        /// <summary>
        /// Removing a component the entity does not have does nothing and gives the default, as
        /// the callers expect (e.g. a dead boss's parts, which never had Boss or BossPivot).
        /// </summary>
        public T RemoveComponent<T>(int index)
        {
            var component = _components[index];
            if (component == null)
            {
                return default(T);
            }
            _components[index] = null;
            if (OnComponentRemoved != null)
            {
                OnComponentRemoved(this, index, component);
            }
            return (T)component;
        }

        public void PreventComponent(int index)
        {
            if (_components[index] != null)
            {
                RemoveComponent(index);
            }
        }

        public void ReplaceComponent(int index, IComponent component)
        {
            if (_components[index] == null)
            {
                AddComponent(index, component);
                return;
            }
            _components[index] = component;
            if (OnComponentReplaced != null)
            {
                OnComponentReplaced(this, index, component);
            }
        }

        /// <summary>
        /// Reports a component changed in place, as a replacement by itself.
        /// </summary>
        public void UpdateComponent(int index)
        {
            var component = _components[index];
            if (component == null)
            {
                throw new EntityDoesNotHaveComponentException(
                    "Cannot update component of " + this + ".", index);
            }
            ReplaceComponent(index, component);
        }

        public void RemoveAllComponents()
        {
            for (int i = 0; i < _components.Length; i++)
            {
                if (_components[i] != null)
                {
                    RemoveComponent(i);
                }
            }
        }

        /// <summary>
        /// The component instances are shared with the source entity, not cloned.
        /// </summary>
        public void CopyComponentsFrom(Entity entity)
        {
            for (int i = 0; i < _components.Length; i++)
            {
                var component = entity._components[i];
                if (component != null)
                {
                    ReplaceComponent(i, component);
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder("Entity_").Append(creationIndex).Append('(');
            bool first = true;
            for (int i = 0; i < _components.Length; i++)
            {
                if (_components[i] != null)
                {
                    if (!first)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(i);
                    first = false;
                }
            }
            return sb.Append(')').ToString();
        }
    }
}
