// Stands in for the Entitas 0.3x runtime: the component and system interfaces the game implements.
using System.Collections.Generic;

namespace Entitas
{
    public interface IComponent
    {
    }

    public interface ISystem
    {
    }

    public interface IInitializeSystem : ISystem
    {
        void Initialize();
    }

    public interface IExecuteSystem : ISystem
    {
        void Execute();
    }

    public interface ICleanupSystem : ISystem
    {
        void Cleanup();
    }

    public interface ITearDownSystem : ISystem
    {
        void TearDown();
    }

    // Pool.CreateSystem wraps it in a ReactiveSystem that collects on the trigger.
    public interface IReactiveSystem : ISystem
    {
        TriggerOnEvent trigger { get; }

        void Execute(List<Entity> entities);
    }

    // Pool.CreateSystem injects the pool.
    public interface ISetPool
    {
        void SetPool(Pool pool);
    }
}
