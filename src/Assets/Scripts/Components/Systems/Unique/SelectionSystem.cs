/*
 * Gives visual feedback when entities with a view gain or lose selection. Initialize builds a
 * collector over the group of entities that are both selected and have a view, so it records
 * entities both when they enter and when they leave that group. Each Execute handles every
 * recorded entity once and then empties the collector. Selected entities grow slightly and move to
 * the foreground sorting layer. Deselected ones shrink back and return to the default layer.
 * TearDown stops collecting.
 */
using UnityEngine;
using Entitas;
using System.Linq;

namespace BrataRen.Farmest
{
    // Highlights selected grid
    public class SelectionSystem : Entitas.ISetPool, Entitas.IInitializeSystem, Entitas.IExecuteSystem, Entitas.ITearDownSystem
    {
        Entitas.Pool pool;
        Entitas.EntityCollector selectedCollector;

        ///////////////////////////////////////////////////////////
        /// Default methods
        ///////////////////////////////////////////////////////////

        // Constructor
        public SelectionSystem() { }


        ///////////////////////////////////////////////////////////
        /// Interface methods
        ///////////////////////////////////////////////////////////

        // Inject this Pool
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        // Initialize system
        public void Initialize()
        {
            // Needs SetPool to have run first; OnEntityAddedOrRemoved also catches entities
            // leaving the group, such as those that lose Selected.
            this.selectedCollector = this.pool.GetGroup(Matcher.AllOf(GameMatcher.Selected, GameMatcher.View)).CreateCollector(GroupEventType.OnEntityAddedOrRemoved);
        }

        // Execute system
        public void Execute()
        {
            if (this.selectedCollector.collectedEntities.Count > 0)
            {
                // Works on a snapshot list, and the collector is cleared only after every entity
                // has been handled.
                foreach (Entitas.Entity entity in this.selectedCollector.collectedEntities.ToList())
                {
                    GameObject obj = entity.view.controller.gameObject;
                    if (entity.isSelected)
                    {
                        // Grows to 1.2 times normal size over 0.1 seconds; deselection returns it
                        // to exactly one.
                        LeanTween.scale(obj, Vector3.one * 1.2f, 0.1f).setEase(LeanTweenType.easeOutQuad);
                        entity.view.controller.MoveToSortingLayer("Foreground");
                    }
                    else
                    {
                        LeanTween.scale(obj, Vector3.one, 0.1f).setEase(LeanTweenType.easeOutQuad);
                        entity.view.controller.MoveToSortingLayer("Default");
                    }
                }
                this.selectedCollector.ClearCollectedEntities();
            }
        }

        public void TearDown()
        {
            this.selectedCollector.ClearCollectedEntities();
            // After deactivation, later selection changes are no longer recorded.
            this.selectedCollector.Deactivate();
        }
    }
}
