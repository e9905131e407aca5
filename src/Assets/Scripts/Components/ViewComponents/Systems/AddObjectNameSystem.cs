/*
 * Renames an entity's view GameObject whenever an ObjectName component is added. The reactive
 * trigger fires on ObjectName alone, while Execute reads the view. Every triggered entity must
 * therefore already have a view.
 */
using UnityEngine;
using Entitas;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    public class AddObjectNameSystem : Entitas.ISetPool, Entitas.IReactiveSystem
    {
        Entitas.Pool _pool;
        Transform _container;

        ///////////////////////////////////////////////////////////
        /// Default methods
        ///////////////////////////////////////////////////////////

        // Constructor
        public AddObjectNameSystem() { }


        ///////////////////////////////////////////////////////////
        /// Interface methods
        ///////////////////////////////////////////////////////////

        public TriggerOnEvent trigger
        {
            get { return GameMatcher.ObjectName.OnEntityAdded(); }
        }

        // Injects this pool
        public void SetPool(Pool pool)
        {
            _pool = pool;
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                // The displayed object then carries the entity's name, for example in the Unity
                // hierarchy.
                entity.view.controller.gameObject.name = entity.objectName.name;
            }
        }
    }
}
