/*
 * A reactive system that destroys each entity as soon as it gains the Destroy flag. At teardown it
 * destroys every entity that has a view.
 */
using System.Collections.Generic;
using Entitas;

namespace BrataRen.Farmest
{
    public class DestroyEntitySystem : ISetPool, IReactiveSystem, ITearDownSystem
    {
        Pool pool;


        public TriggerOnEvent trigger
        {
            // Fires when Destroy is added; Execute then receives the collected entities as a
            // batch.
            get { return GameMatcher.Destroy.OnEntityAdded(); }
        }

        public void SetPool(Pool pool)
        {
            // The pool argument is ignored; the shared game pool is always used.
            this.pool = Pools.sharedInstance.game;
        }

        public void Execute(List<Entity> entities)
        {
            foreach (Entity e in entities)
            {
                pool.DestroyEntity(e);
            }
        }

        public void TearDown()
        {
            // At teardown, entities with a view are destroyed whether or not they carry the
            // Destroy flag.
            var entities = pool.GetGroup(GameMatcher.View).GetEntities();

            foreach (var entity in entities)
            {
                pool.DestroyEntity(entity);
            }
        }
    }
}
