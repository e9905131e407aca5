/*
 * Moves an entity's view to its Position once the entity has both View and Position. It then
 * re-sorts that view, because every view controller here works out its sorting order from grid
 * position. The pool field is set from the shared game pool.
 */
using UnityEngine;
using System.Collections.Generic;
using Entitas;

namespace BrataRen.Farmest
{
    public class PositionSystem : Entitas.IReactiveSystem, Entitas.ISetPool
    {
        Entitas.Pool pool;
        ///////////////////////////////////////////////////////////
        /// Default methods
        ///////////////////////////////////////////////////////////

        // Constructor
        public PositionSystem() { }


        ///////////////////////////////////////////////////////////
        /// Interface methods
        ///////////////////////////////////////////////////////////

        public TriggerOnEvent trigger
        {
            get { return Matcher.AllOf(GameMatcher.View, GameMatcher.Position).OnEntityAdded(); }
        }

        // Injects this Pool object
        public void SetPool(Pool pool)
        {
            this.pool = Pools.sharedInstance.game;
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var e in entities)
            {
                e.view.controller.position = e.position.value;
                // Only the first matching type is re-sorted, checked in this order: crop,
                // building, unidentified crop, decoration, animal. An entity with none of these is
                // moved but not re-sorted. The matching controller must sit on the view's
                // GameObject.
                if (e.hasCrop)
                {
                    e.view.controller.gameObject.GetComponent<CropViewController>().SetSortingOrder();
                }
                else if (e.hasBuilding)
                {
                    e.view.controller.gameObject.GetComponent<BuildingViewController>().SetSortingOrder();
                }
                else if (e.hasUnidentifiedCrop)
                {
                    e.view.controller.gameObject.GetComponent<UnidentifiedCropViewController>().SetSortingOrder();
                }
                else if (e.hasDecoration)
                {
                    e.view.controller.gameObject.GetComponent<DecorationViewController>().SetSortingOrder();
                }
                else if (e.hasAnimal)
                {
                    e.view.controller.gameObject.GetComponent<AnimalViewController>().SetSortingOrder();
                }
            }
        }
    }
}
