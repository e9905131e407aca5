// Stands in for the Entitas 0.3x runtime: Systems runs its systems in the order they were added;
// Feature is a named Systems. A ReactiveSystem counts as its subsystem for Initialize, Cleanup and TearDown.
using System.Collections.Generic;

namespace Entitas
{
    public class Systems : IInitializeSystem, IExecuteSystem, ICleanupSystem, ITearDownSystem
    {
        readonly List<IInitializeSystem> _initializeSystems = new List<IInitializeSystem>();
        readonly List<IExecuteSystem> _executeSystems = new List<IExecuteSystem>();
        readonly List<ICleanupSystem> _cleanupSystems = new List<ICleanupSystem>();
        readonly List<ITearDownSystem> _tearDownSystems = new List<ITearDownSystem>();

        public Systems Add(ISystem system)
        {
            var reactiveSystem = system as ReactiveSystem;
            var inner = reactiveSystem != null ? reactiveSystem.subsystem : system;

            var initializeSystem = inner as IInitializeSystem;
            if (initializeSystem != null)
            {
                _initializeSystems.Add(initializeSystem);
            }

            var executeSystem = system as IExecuteSystem;
            if (executeSystem != null)
            {
                _executeSystems.Add(executeSystem);
            }

            var cleanupSystem = inner as ICleanupSystem;
            if (cleanupSystem != null)
            {
                _cleanupSystems.Add(cleanupSystem);
            }

            var tearDownSystem = inner as ITearDownSystem;
            if (tearDownSystem != null)
            {
                _tearDownSystems.Add(tearDownSystem);
            }
            return this;
        }

        public void Initialize()
        {
            foreach (var system in _initializeSystems)
            {
                system.Initialize();
            }
        }

        public void Execute()
        {
            foreach (var system in _executeSystems)
            {
                system.Execute();
            }
        }

        public void Cleanup()
        {
            foreach (var system in _cleanupSystems)
            {
                system.Cleanup();
            }
        }

        public void TearDown()
        {
            foreach (var system in _tearDownSystems)
            {
                system.TearDown();
            }
        }

        // Forgets what the reactive systems (also those of nested Systems) have collected.
        public void ClearReactiveSystems()
        {
            foreach (var system in _executeSystems)
            {
                var reactiveSystem = system as ReactiveSystem;
                if (reactiveSystem != null)
                {
                    reactiveSystem.Clear();
                }

                var nestedSystems = system as Systems;
                if (nestedSystems != null)
                {
                    nestedSystems.ClearReactiveSystems();
                }
            }
        }
    }

    public class Feature : Systems
    {
        // The name only labels the feature in Unity's visual debugger.
        public Feature(string name)
        {
        }
    }
}
