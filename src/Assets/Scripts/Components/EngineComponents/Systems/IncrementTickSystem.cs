/*
 * Keeps a frame counter in the pool's single tick entity: SetPool must run first, Initialize sets
 * the tick to zero, and each Execute call adds one.
 */
using Entitas;

namespace BrataRen.Farmest
{
    public class IncrementTickSystem : Entitas.ISetPool, Entitas.IInitializeSystem, Entitas.IExecuteSystem
    {
        Entitas.Pool pool;
        ///////////////////////////////////////////////////////////
        /// Interface methods
        ///////////////////////////////////////////////////////////

        // Injects this Pool object
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Initialize()
        {
            this.pool.SetTick(0);
        }

        public void Execute()
        {
            // Replace rather than Set, because Initialize has already created the tick; as a ulong
            // it would need about 2^64 increments to wrap.
            this.pool.ReplaceTick(this.pool.tick.value + 1);
        }
    }
}
