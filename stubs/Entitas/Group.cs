// Stands in for the Entitas 0.3x runtime: a group holds the entities of its pool that match its matcher,
// kept current by the pool on every component change, and raises OnEntityAdded / OnEntityRemoved.
// Replacing a component of an entity in the group raises OnEntityRemoved (old component), then
// OnEntityAdded (new component), as Entitas does.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public delegate void GroupChanged(Group group, Entity entity, int index, IComponent component);

    public enum GroupEventType
    {
        OnEntityAdded,
        OnEntityRemoved,
        OnEntityAddedOrRemoved
    }

    public class Group
    {
        public event GroupChanged OnEntityAdded;
        public event GroupChanged OnEntityRemoved;

        readonly IMatcher _matcher;
        readonly HashSet<Entity> _entities = new HashSet<Entity>();
        Entity[] _entitiesCache;

        public Group(IMatcher matcher)
        {
            _matcher = matcher;
        }

        public int count { get { return _entities.Count; } }

        // A copy: entities may be added or removed while the caller loops over it.
        public Entity[] GetEntities()
        {
            if (_entitiesCache == null)
            {
                _entitiesCache = new Entity[_entities.Count];
                _entities.CopyTo(_entitiesCache);
            }
            return _entitiesCache;
        }

        // The one entity of a [SingleEntity] component, or null.
        public Entity GetSingleEntity()
        {
            if (_entities.Count > 1)
            {
                // Entitas throws its own exception type here, not InvalidOperationException.
                throw new InvalidOperationException("A [SingleEntity] group holds " + _entities.Count + " entities, expected at most one.");
            }
            return _entities.Count == 1 ? GetEntities()[0] : null;
        }

        public EntityCollector CreateCollector(GroupEventType eventType)
        {
            return new EntityCollector(this, eventType);
        }

        // Fills a new group, without events.
        internal void HandleEntitySilently(Entity entity)
        {
            if (_matcher.Matches(entity))
            {
                addEntity(entity);
            }
            else
            {
                removeEntity(entity);
            }
        }

        // After a component was added or removed: updates membership and returns the event to raise, or null.
        internal GroupChanged HandleEntity(Entity entity)
        {
            if (_matcher.Matches(entity))
            {
                return addEntity(entity) ? OnEntityAdded : null;
            }
            return removeEntity(entity) ? OnEntityRemoved : null;
        }

        internal void UpdateEntity(Entity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            if (_entities.Contains(entity))
            {
                if (OnEntityRemoved != null)
                {
                    OnEntityRemoved(this, entity, index, previousComponent);
                }
                if (OnEntityAdded != null)
                {
                    OnEntityAdded(this, entity, index, newComponent);
                }
            }
        }

        internal void RemoveAllEventHandlers()
        {
            OnEntityAdded = null;
            OnEntityRemoved = null;
        }

        bool addEntity(Entity entity)
        {
            if (_entities.Add(entity))
            {
                _entitiesCache = null;
                return true;
            }
            return false;
        }

        bool removeEntity(Entity entity)
        {
            if (_entities.Remove(entity))
            {
                _entitiesCache = null;
                return true;
            }
            return false;
        }
    }
}
