/*
 * Tints item views to show possible merges. When an entity gains Selected, every other item view
 * is tinted active or inactive by whether it could merge with the selected one. When any entity
 * loses Selected, the active colour is restored on all of them. Two collectors on the Selected
 * group record additions and removals between frames; Execute reads each one and then clears it,
 * and TearDown clears and deactivates both.
 */
namespace BrataRen.Farmest {
	using System.Linq;
	using Entitas;


	public class MergeHighlightSystem : ISetPool, IInitializeSystem, IExecuteSystem, ITearDownSystem {
		Pool pool;
		Group itemGroup;
		EntityCollector selectedAddedCollector;
		EntityCollector selectedRemovedCollector;


		public void SetPool (Pool pool) {
			this.pool = pool;
		}

		public void Initialize () {
			itemGroup = pool.GetGroup (Matcher.AllOf(GameMatcher.View).AnyOf(GameMatcher.Crop, GameMatcher.UnidentifiedCrop, GameMatcher.Building, GameMatcher.Animal, GameMatcher.Decoration));
			selectedAddedCollector = pool.GetGroup (GameMatcher.Selected).CreateCollector (GroupEventType.OnEntityAdded);
			selectedRemovedCollector = pool.GetGroup (GameMatcher.Selected).CreateCollector (GroupEventType.OnEntityRemoved);
		}

		public void Execute () {
			if (selectedAddedCollector.collectedEntities.Count > 0) {
				// Only the first entity collected in this frame is used for highlighting.
				Entity entity = selectedAddedCollector.collectedEntities.ToList () [0];
				// Selecting something that is not an item tints nothing, but the collector is
				// still cleared.
				if (entity.hasCrop || entity.hasUnidentifiedCrop || entity.hasAnimal || entity.hasBuilding || entity.hasDecoration) {
					foreach (Entity e in itemGroup.GetEntities()) {
						if (e == entity) {
							continue;
						}

						highlightEntity (e, entity);
					}
				}

				selectedAddedCollector.ClearCollectedEntities ();
			}

			// Removals are handled after additions, so when a selection is added and removed
			// within one frame, all items end in the active colour.
			if (selectedRemovedCollector.collectedEntities.Count > 0) {
				foreach (Entity e in itemGroup.GetEntities()) {
					if (e.hasCrop || e.hasUnidentifiedCrop || e.hasAnimal || e.hasBuilding || e.hasDecoration) {
						ViewController viewController = (ViewController)e.view.controller;
						viewController.SetActiveColor (true);
					}
				}

				selectedRemovedCollector.ClearCollectedEntities ();
			}
		}

		/// <summary>
		/// Sets e's tint from its id and level against the selected entity. A match needs the same
		/// id and the same level, below the selected entity's max level. Level-1 crops,
		/// construction on either side and decorations stay inactive even when matched. When a
		/// decoration is selected, its id stays null and its level -1.
		/// </summary>
		void highlightEntity(Entity e, Entity selectedEntity) {
			string selectedEntityId = null;
			int selectedEntityLevel = -1;
			int selectedEntityMaxLevel = -1;

			if (selectedEntity.hasCrop) {
				selectedEntityId = selectedEntity.crop.data.id;
				selectedEntityLevel = selectedEntity.crop.data.level;
				selectedEntityMaxLevel = CropUtils.GetCropConfig (selectedEntityId).maxLevel;
			} else if (selectedEntity.hasUnidentifiedCrop) {
				selectedEntityId = selectedEntity.unidentifiedCrop.data.id;
				selectedEntityLevel = selectedEntity.unidentifiedCrop.data.level;
				// For example, if the config max level is 5, the limit becomes 6, so a selected
				// level-5 unidentified crop still highlights level-5 matches.
				selectedEntityMaxLevel = ConfigUtils.config.unidentifiedCrop.maxLevel + 1 /* Because Unidentified Crop don't have very last level */;
			} else if (selectedEntity.hasBuilding) {
				selectedEntityId = selectedEntity.building.data.id;
				selectedEntityLevel = selectedEntity.building.data.level;
				selectedEntityMaxLevel = BuildingUtils.GetBuildingConfig (selectedEntityId).maxLevel;
			} else if (selectedEntity.hasAnimal) {
				selectedEntityId = selectedEntity.animal.data.id;
				selectedEntityLevel = selectedEntity.animal.data.level;
				selectedEntityMaxLevel = AnimalUtils.GetAnimalConfig (selectedEntityId).maxLevel;
			}
				
			if (e.hasCrop || e.hasUnidentifiedCrop || e.hasAnimal || e.hasBuilding || e.hasDecoration) {
				string entityId = string.Empty;
				// Decorations keep string.Empty and level 1 here.
				int entityLevel = 1;
				if (e.hasCrop) {
					entityId = e.crop.data.id;
					entityLevel = e.crop.data.level;
				} else if (e.hasUnidentifiedCrop) {
					entityId = e.unidentifiedCrop.data.id;
					entityLevel = e.unidentifiedCrop.data.level;
				} else if (e.hasAnimal) {
					entityId = e.animal.data.id;
					entityLevel = e.animal.data.level;
				} else if (e.hasBuilding) {
					entityId = e.building.data.id;
					entityLevel = e.building.data.level;
				}
					
				ViewController viewController = (ViewController)e.view.controller;
				// A selected item at its max level matches nothing, so every other item is dimmed.
				if (entityId == selectedEntityId && entityLevel == selectedEntityLevel && selectedEntityLevel != selectedEntityMaxLevel) {
					if (e.hasCrop && selectedEntityLevel == 1) {
						viewController.SetActiveColor (false);
						return;
					}
					if (e.hasAnimal) {
						if (e.animal.data.isUnderConstruction || selectedEntity.animal.data.isUnderConstruction) {
							viewController.SetActiveColor (false);
							return;
						}
					}
					if (e.hasBuilding) {
						if (e.building.data.isUnderConstruction || selectedEntity.building.data.isUnderConstruction) {
							viewController.SetActiveColor (false);
							return;
						}	
					}

					if (e.hasDecoration) {
						viewController.SetActiveColor (false);
					} else {
                        viewController.SetActiveColor (true);
                    }
				} else {
					viewController.SetActiveColor (false);
				}
			}
		}


		/// <summary>
		/// Deactivated collectors stop recording Selected changes after teardown.
		/// </summary>
		public void TearDown () {
			selectedAddedCollector.ClearCollectedEntities ();
			selectedAddedCollector.Deactivate ();
			selectedRemovedCollector.ClearCollectedEntities ();
			selectedRemovedCollector.Deactivate ();
		}
	}
}
