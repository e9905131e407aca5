/*
 * Each frame, this collects output from every entity flagged for harvest, checking crop, then
 * building, then animal in that order. It then clears the flag and raises the static OnHarvest
 * event once for each entity, whatever its kind.
 */
namespace BrataRen.Farmest {
	using Entitas;


	public class HarvestSystem : ISetPool, IInitializeSystem, IExecuteSystem {
		public delegate void HarvestEventHandler();
		public static event HarvestEventHandler OnHarvest;

		Pool pool;
        Group harvestGroup;


		public void SetPool (Pool pool) {
			this.pool = pool;
		}

		public void Initialize () {
			harvestGroup = pool.GetGroup (GameMatcher.Harvest);
		}

		public void Execute () {
			foreach (Entity e in harvestGroup.GetEntities()) {
				if (e.hasCrop) {
					CropUtils.HarvestCrop (e);
				} else if (e.hasBuilding) {
					BuildingUtils.CollectProducts (e);
				} else if (e.hasAnimal) {
					AnimalUtils.CollectProducts (e);
				}
				// Clearing the flag removes the entity from the group, so each request is
				// harvested once.
				e.IsHarvest (false);

				if (OnHarvest != null) {
					OnHarvest ();
				}
			}
		}
	}
}
