// Stands in for the Entitas 0.3x runtime: collects the entities a group adds and/or removes until cleared.
using System.Collections.Generic;

namespace Entitas
{
    public class EntityCollector
    {
        readonly HashSet<Entity> _collectedEntities = new HashSet<Entity>();
        readonly Group _group;

        public EntityCollector(Group group, GroupEventType eventType)
        {
            _group = group;
            if (eventType == GroupEventType.OnEntityAdded || eventType == GroupEventType.OnEntityAddedOrRemoved)
            {
                group.OnEntityAdded += addEntity;
            }
            if (eventType == GroupEventType.OnEntityRemoved || eventType == GroupEventType.OnEntityAddedOrRemoved)
            {
                group.OnEntityRemoved += addEntity;
            }
        }

        public HashSet<Entity> collectedEntities { get { return _collectedEntities; } }

        // Stops collecting and forgets what was collected.
        public void Deactivate()
        {
            _group.OnEntityAdded -= addEntity;
            _group.OnEntityRemoved -= addEntity;
            ClearCollectedEntities();
        }

        public void ClearCollectedEntities()
        {
            _collectedEntities.Clear();
        }

        void addEntity(Group group, Entity entity, int index, IComponent component)
        {
            // Unlike Entitas, which retains each entity it collects and releases it when cleared,
            // this stub adds entities without Retain.
            _collectedEntities.Add(entity);
        }
    }
}
