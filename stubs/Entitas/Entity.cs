// Stands in for the Entitas 0.3x runtime: an entity holds at most one component per index
// (GameComponentIds) and tells its pool when a component is added, replaced or removed.
// The generated members (entity.crop, AddCrop, ...) are in the game: src/Assets/Generated/GameEntityComponents.cs.
using System;

namespace Entitas
{
    public delegate void EntityChanged(Entity entity, int index, IComponent component);
    public delegate void ComponentReplaced(Entity entity, int index, IComponent previousComponent, IComponent newComponent);

    public partial class Entity
    {
        public event EntityChanged OnComponentAdded;
        public event EntityChanged OnComponentRemoved;
        public event ComponentReplaced OnComponentReplaced;

        readonly IComponent[] _components;

        public Entity(int totalComponents)
        {
            _components = new IComponent[totalComponents];
        }

        public Entity AddComponent(int index, IComponent component)
        {
            if (_components[index] != null)
            {
                // Entitas throws its own EntityAlreadyHasComponentException here, and first
                // rejects an entity that is not enabled. This stub throws
                // InvalidOperationException and has no enabled check.
                throw new InvalidOperationException("Entity already has component " + index + ": " + _components[index]);
            }

            _components[index] = component;
            if (OnComponentAdded != null)
            {
                OnComponentAdded(this, index, component);
            }
            return this;
        }

        public Entity RemoveComponent(int index)
        {
            var component = _components[index];
            if (component == null)
            {
                throw new InvalidOperationException("Entity does not have component " + index);
            }

            // Entitas pushes the removed component into a pool for reuse; this stub just drops it.
            _components[index] = null;
            if (OnComponentRemoved != null)
            {
                OnComponentRemoved(this, index, component);
            }
            return this;
        }

        public Entity ReplaceComponent(int index, IComponent component)
        {
            var previousComponent = _components[index];
            if (previousComponent == null)
            {
                return AddComponent(index, component);
            }

            _components[index] = component;
            if (OnComponentReplaced != null)
            {
                OnComponentReplaced(this, index, previousComponent, component);
            }
            return this;
        }

        // null when the entity has no component at that index.
        public IComponent GetComponent(int index)
        {
            return _components[index];
        }

        public bool HasComponent(int index)
        {
            return _components[index] != null;
        }

        public bool HasComponents(int[] indices)
        {
            foreach (var index in indices)
            {
                if (_components[index] == null)
                {
                    return false;
                }
            }
            return true;
        }

        public bool HasAnyComponent(int[] indices)
        {
            foreach (var index in indices)
            {
                if (_components[index] != null)
                {
                    return true;
                }
            }
            return false;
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

        // Entitas counts owners (e.g. an EntityLink) so that it does not reuse an entity still held.
        // Here a destroyed entity is never reused, so there is nothing to count.
        public void Retain(object owner)
        {
        }

        public void Release(object owner)
        {
        }

        internal void ClearEventHandlers()
        {
            OnComponentAdded = null;
            OnComponentRemoved = null;
            OnComponentReplaced = null;
        }
    }
}
