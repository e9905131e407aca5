/*
 * Applies an entity's Angle to its view's transform whenever the entity first has both View and
 * Angle.
 */
using UnityEngine;
using System.Collections.Generic;
using Entitas;

namespace BrataRen.Farmest
{
    public class AngleSystem : Entitas.IReactiveSystem
    {
        ///////////////////////////////////////////////////////////
        /// Default methods
        ///////////////////////////////////////////////////////////

        // Constructor
        public AngleSystem() { }

        public TriggerOnEvent trigger
        {
            get { return Matcher.AllOf(GameMatcher.View, GameMatcher.Angle).OnEntityAdded(); }
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var e in entities)
            {
                // Reactive systems run later than the trigger fires, so the view is checked again
                // before use.
                if (e.hasView)
                {
                    e.view.controller.gameObject.transform.eulerAngles = e.angle.value;
                }
            }
        }
    }
}
