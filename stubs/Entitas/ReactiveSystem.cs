// Stands in for the Entitas 0.3x runtime: runs an IReactiveSystem on the entities its trigger collected
// since the last Execute (in the order collected), then clears them. Nothing runs when nothing was collected.
using System.Collections.Generic;

namespace Entitas
{
    public class ReactiveSystem : IExecuteSystem
    {
        readonly IReactiveSystem _subsystem;
        readonly EntityCollector _collector;
        readonly List<Entity> _buffer = new List<Entity>();

        public ReactiveSystem(Pool pool, IReactiveSystem subsystem)
        {
            _subsystem = subsystem;
            var trigger = subsystem.trigger;
            _collector = pool.GetGroup(trigger.trigger).CreateCollector(trigger.eventType);
        }

        public IReactiveSystem subsystem { get { return _subsystem; } }

        public void Execute()
        {
            if (_collector.collectedEntities.Count != 0)
            {
                _buffer.AddRange(_collector.collectedEntities);
                _collector.ClearCollectedEntities();
                _subsystem.Execute(_buffer);
                _buffer.Clear();
            }
        }

        public void Clear()
        {
            _collector.ClearCollectedEntities();
        }
    }
}
