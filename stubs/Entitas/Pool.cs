// Stands in for the Entitas 0.3x runtime: a pool creates and destroys entities and hands out groups,
// one per distinct matcher, kept current on every component change. The generated pool-level members
// of [SingleEntity] components (pool.tick, SetTick, ...) are in the game: src/Assets/Generated/GamePoolSingletons.cs.
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
    public class PoolMetaData
    {
        public readonly string poolName;
        public readonly string[] componentNames;
        public readonly System.Type[] componentTypes;

        public PoolMetaData(string poolName, string[] componentNames, System.Type[] componentTypes)
        {
            this.poolName = poolName;
            this.componentNames = componentNames;
            this.componentTypes = componentTypes;
        }
    }

    public partial class Pool
    {
        readonly int _totalComponents;
        readonly PoolMetaData _metaData;
        readonly HashSet<Entity> _entities = new HashSet<Entity>();
        readonly Dictionary<IMatcher, Group> _groups = new Dictionary<IMatcher, Group>();
        readonly List<Group>[] _groupsForIndex;

        readonly EntityChanged _cachedComponentAddedOrRemoved;
        readonly ComponentReplaced _cachedComponentReplaced;

        public Pool(int totalComponents, PoolMetaData metaData)
        {
            _totalComponents = totalComponents;
            _metaData = metaData;
            _groupsForIndex = new List<Group>[totalComponents];
            _cachedComponentAddedOrRemoved = updateGroupsComponentAddedOrRemoved;
            _cachedComponentReplaced = updateGroupsComponentReplaced;
        }

        public PoolMetaData metaData { get { return _metaData; } }

        public Entity CreateEntity()
        {
            var entity = new Entity(_totalComponents);
            entity.OnComponentAdded += _cachedComponentAddedOrRemoved;
            entity.OnComponentRemoved += _cachedComponentAddedOrRemoved;
            entity.OnComponentReplaced += _cachedComponentReplaced;
            _entities.Add(entity);
            return entity;
        }

        // Removes every component (the groups see each removal), then cuts the entity off the pool.
        // A destroyed entity is never handed out again.
        public void DestroyEntity(Entity entity)
        {
            // An entity that is not in this pool still loses its components here, where Entitas
            // throws for it.
            _entities.Remove(entity);
            entity.RemoveAllComponents();
            entity.ClearEventHandlers();
        }

        public Group GetGroup(IMatcher matcher)
        {
            Group group;
            if (!_groups.TryGetValue(matcher, out group))
            {
                group = new Group(matcher);
                foreach (var entity in _entities)
                {
                    group.HandleEntitySilently(entity);
                }
                _groups.Add(matcher, group);

                foreach (var index in matcher.indices)
                {
                    if (_groupsForIndex[index] == null)
                    {
                        _groupsForIndex[index] = new List<Group>();
                    }
                    _groupsForIndex[index].Add(group);
                }
            }
            return group;
        }

        // Wraps an IReactiveSystem in a ReactiveSystem; hands the pool to an ISetPool.
        public ISystem CreateSystem(ISystem system)
        {
            var poolSystem = system as ISetPool;
            if (poolSystem != null)
            {
                poolSystem.SetPool(this);
            }

            var reactiveSystem = system as IReactiveSystem;
            if (reactiveSystem != null)
            {
                return new ReactiveSystem(this, reactiveSystem);
            }
            return system;
        }

        // Destroys every entity, then forgets the groups with their listeners (collectors and reactive
        // systems of the torn-down game stop receiving anything): the pool is as new.
        public void Reset()
        {
            foreach (var entity in _entities.ToArray())
            {
                DestroyEntity(entity);
            }

            foreach (var group in _groups.Values)
            {
                group.RemoveAllEventHandlers();
            }
            _groups.Clear();
            for (int i = 0; i < _groupsForIndex.Length; i++)
            {
                _groupsForIndex[i] = null;
            }
        }

        // Entitas keeps removed components for reuse; this pool always makes new ones, so there is nothing to clear.
        public void ClearComponentPools()
        {
        }

        // All groups are updated first, then their events are raised.
        void updateGroupsComponentAddedOrRemoved(Entity entity, int index, IComponent component)
        {
            var groups = _groupsForIndex[index];
            if (groups == null)
            {
                return;
            }

            var changed = groups.ToArray();
            var events = new GroupChanged[changed.Length];
            for (int i = 0; i < changed.Length; i++)
            {
                events[i] = changed[i].HandleEntity(entity);
            }
            for (int i = 0; i < changed.Length; i++)
            {
                if (events[i] != null)
                {
                    events[i](changed[i], entity, index, component);
                }
            }
        }

        void updateGroupsComponentReplaced(Entity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            var groups = _groupsForIndex[index];
            if (groups == null)
            {
                return;
            }

            foreach (var group in groups.ToArray())
            {
                group.UpdateEntity(entity, index, previousComponent, newComponent);
            }
        }
    }
}
