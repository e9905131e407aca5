/*
 * Each frame, this moves every entity that carries a placement request from its current grid cell
 * toward the requested cell. The entity is first lifted out of its grid. If the requested cell
 * accepts it, it is placed and repositioned there. Otherwise the code tries, in order, a merge
 * with the occupant of that cell, a swap with an equal-size occupant, and finally putting the
 * entity back at its old origin. The request is removed at the end of each pass, so each request
 * is handled once.
 */
namespace BrataRen.Farmest {
    using Entitas;
    using UnityEngine;


	public class PlacementSystem : ISetPool, IInitializeSystem, IExecuteSystem {
        Pool pool;
        Group placementGroup;

        
        public void SetPool (Pool pool) {
            this.pool = pool;
        }

        public void Initialize () {
            // The group reads the pool that SetPool stored, so SetPool must run before Initialize.
            placementGroup = pool.GetGroup (GameMatcher.Placement);
        }

        public void Execute () {
            if (placementGroup.GetEntities().Length > 0) {
                // The loop runs over the array taken when the loop starts, while RemovePlacement
                // at the end of each pass takes each entity out of the group.
                foreach (Entity e in placementGroup.GetEntities()) {
					Entity targetGridEntity = e.placement.gridEntity;
                    Entity currentGridEntity = e.gridElement.gridEntity;
                    // This is the item array of the target grid; it is used below to find the
                    // occupant of the requested cell.
                    Entity[,] items = e.placement.gridEntity.grid.items;

                    // This starts as the entity's current origin, which the swap and fallback
                    // branches use as the spot to return to; after a successful Place it is
                    // re-read.
                    IntVector2 targetPosition = e.gridElement.origin;
                    IntVector2 size = e.gridElement.size;


                    // Remove Targeted Entity From it's Grid
                    GridUtils.Remove (currentGridEntity, e.gridElement.origin);

                    // The check runs after the entity has left its own grid.
                    if (GridUtils.CanPlace (targetGridEntity, e, e.placement.position)) {
                        GridUtils.Place (targetGridEntity, e, e.placement.position);

                        // Reposition Targeted Entity
                        targetPosition = e.gridElement.origin;
                        e.ReplacePosition (GridUtils.GetWorldCenterOfNodes (targetGridEntity.gridConfig, targetPosition, size));

						PlacementAudioEffect (e);
					} else {
                        // The occupant at the requested cell may be null; Merge and Swap both
                        // check for that and then return false.
                        Entity otherEntity = items[e.placement.position.x, e.placement.position.y];
						bool mergeHandled = Merge (e, otherEntity);
						if (!mergeHandled) {
							bool swapHandled = Swap (e, currentGridEntity, targetPosition, otherEntity);
							if (!swapHandled) {
								// Neither merge nor swap happened, so the entity, already removed
								// above, is put back into its old grid at its old origin; without
								// this it would be left in no grid.
								GridUtils.Place (currentGridEntity, e, targetPosition);
								e.ReplacePosition (GridUtils.GetWorldCenterOfNodes (currentGridEntity.gridConfig, targetPosition, size));
							
								PlacementAudioEffect (e);
							}
						}
                    }

                    // Removing the request drops the entity from the group, so it is not processed
                    // again next frame.
                    e.RemovePlacement ();
                }

            }
        }
	
        /// <summary>
        /// Holds the completion callback of the latest swap tween; each swap overwrites it.
        /// </summary>
        static System.Action onMoveComplete;

		/// <summary>
		/// Swaps only when an occupant exists, both items have the same size, and the requested
		/// cell is exactly the occupant's origin. The occupant moves into the dropped entity's old
		/// grid and origin, and the dropped entity takes the occupant's grid and origin, so
		/// equal-size items trade places even across two grids. The method returns true after the
		/// swap and false when the checks fail.
		/// </summary>
		bool Swap(Entity e, Entity sourceGridEntity, IntVector2 sourcePosition, Entity targetEntity) {
            if (targetEntity != null &&
                e.gridElement.size.Equals (targetEntity.gridElement.size) &&
                e.placement.position.Equals (targetEntity.gridElement.origin)) {

                Entity targetGridEntity = targetEntity.gridElement.gridEntity;
                IntVector2 targetPosition = targetEntity.gridElement.origin;
				// The occupant leaves its cells before the dropped entity is placed into them.
				GridUtils.Remove (targetGridEntity, targetEntity.gridElement.origin);

				GridUtils.Place(sourceGridEntity, targetEntity, sourcePosition);
					// The occupant's logical position is set only when its 0.1 second tween to the
					// new cell ends, so its view glides there instead of jumping.
					onMoveComplete = () => {
						targetEntity.ReplacePosition (GridUtils.GetWorldCenterOfNodes (sourceGridEntity.gridConfig, sourcePosition, targetEntity.gridElement.size));
					};
					LeanTween.move(targetEntity.view.controller.gameObject, 
						GridUtils.GetWorldCenterOfNodes(sourceGridEntity.gridConfig, sourcePosition, targetEntity.gridElement.size), 0.1f)
					.setOnComplete(onMoveComplete);

				// The dropped entity is placed and repositioned at once, with no tween.
				GridUtils.Place(targetGridEntity, e, targetPosition);
				e.ReplacePosition (GridUtils.GetWorldCenterOfNodes (targetGridEntity.gridConfig, targetPosition, e.gridElement.size));

				return true;
            }
				
			return false;
        }

		/// <summary>
		/// Requests a merge only when the requested cell is the occupant's origin and both entities
		/// are the same kind and pass that kind's mergeable check. The dropped entity is not put
		/// back into any grid; MergeSystem later upgrades the occupant and destroys the dropped
		/// entity. The method returns false in every other case, which lets Execute try a swap
		/// next.
		/// </summary>
		bool Merge(Entity e, Entity targetEntity) {
			if (targetEntity != null && e.placement.position.Equals(targetEntity.gridElement.origin)) {
                if (e.hasCrop && targetEntity.hasCrop &&
                    CropUtils.IsMergeable(targetEntity.crop.data, e.crop.data)) {
                    e.AddMerge(targetEntity);
					return true;
                } else if (e.hasBuilding && targetEntity.hasBuilding &&
					BuildingUtils.IsMergeable(targetEntity.building.data, e.building.data)) {
					// If either building has an active recipe, the popup is shown and the method
					// falls through to return false, so the buildings may be swapped instead of
					// merged.
					if (e.building.data.activeRecipe != null || targetEntity.building.data.activeRecipe != null) {
						// The popup's button pops the top menu to close it.
						UiUtils.ShowCustomPopup ("Can't merge active buildings!", "Cannot merge buildings while they are crafting! Please try again later.", string.Empty,
							null, "okay", () => { Main.GetInstance ().menuManager.Pop (); }, 500, true);
					} else {
						e.AddMerge (targetEntity);
						return true;
					}	
                }	else if (e.hasUnidentifiedCrop && targetEntity.hasUnidentifiedCrop && CropUtils.IsMergeable(targetEntity.unidentifiedCrop.data, e.unidentifiedCrop.data)) {
					e.AddMerge (targetEntity);
					return true;
                } else if (e.hasAnimal && targetEntity.hasAnimal && AnimalUtils.IsMergeable(targetEntity.animal.data, e.animal.data)) {
					e.AddMerge (targetEntity);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Plays a placement sound chosen by the entity's kind; an animal whose id is neither of
		/// the two checked gets no sound.
		/// </summary>
		void PlacementAudioEffect(Entity e) {
			if (e.hasCrop) {
				GameServices.GetAudioService ().PlayEffect ("cropplanted");
			} else if (e.hasBuilding) {
				GameServices.GetAudioService ().PlayEffect ("building_placed");
			} else if (e.hasAnimal) {
				if (e.animal.data.id.Equals ("cow")) {
					GameServices.GetAudioService ().PlayEffect ("cow_placed");
				} else if (e.animal.data.id.Equals ("chicken")) {
					GameServices.GetAudioService ().PlayEffect ("chicken_placed");
				}
			}
		}		
    }
}
