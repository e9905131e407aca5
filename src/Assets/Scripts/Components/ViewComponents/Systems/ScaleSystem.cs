/*
 * Copies an entity's Scale to its view controller once the entity has both View and Scale
 * components.
 */
using UnityEngine;
using System.Collections.Generic;
using Entitas;

namespace BrataRen.Farmest
{
    public class ScaleSystem : Entitas.IReactiveSystem
    {
        ///////////////////////////////////////////////////////////
        /// Default methods
        ///////////////////////////////////////////////////////////

        // Constructor
        public ScaleSystem() { }

        public TriggerOnEvent trigger
        {
            get { return Matcher.AllOf(GameMatcher.View, GameMatcher.Scale).OnEntityAdded(); }
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var e in entities)
            {
                if (e.hasView)
                {
                    // Runs only when the view is still present at execution time.
                    e.view.controller.scale = e.scale.value;
                }
            }
        }
    }
}
