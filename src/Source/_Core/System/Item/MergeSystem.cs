/*
 * Each frame, this resolves every merge request. The entity named in the request is upgraded, the
 * requesting entity is flagged for destruction, and the stored output of both is collected. Then a
 * sound and a merge particle entity are produced at the upgraded entity's position, and the
 * session merge count rises. Crops and unidentified crops share one branch, and only that branch
 * raises OnMerge.
 */
namespace BrataRen.Farmest {
    using Entitas;


	public class MergeSystem : ISetPool, IInitializeSystem, IExecuteSystem {
		public delegate void MergeEventHandler();
		public static event MergeEventHandler OnMerge;

		Pool pool;
        Group mergeGroup;

        
        public void SetPool (Pool pool) {
            this.pool = pool;
        }

        public void Initialize () {
            mergeGroup = pool.GetGroup (GameMatcher.Merge);
        }

        public void Execute () {
            if (mergeGroup.GetEntities().Length > 0) {
                foreach (Entity e in mergeGroup.GetEntities()) {
                    if (e.hasCrop || e.hasUnidentifiedCrop) {
                        Entity otherEntity = e.merge.otherEntity;

						// The target is raised by one level; the requesting entity is consumed.
						CropUtils.UpgradeCrop(otherEntity, 1);
						// Removing the request takes the entity out of the group, so each merge
						// runs once.
						e.RemoveMerge();
                        e.IsDestroy(true);
						// Only real crops are harvested; unidentified crops skip this step.
						if (e.hasCrop) {
							CropUtils.HarvestCrop (otherEntity);
							CropUtils.HarvestCrop (e);
						}

						CreateMergeEffect (otherEntity);
						SessionUtils.IncreaseMergeCount ();
						if (OnMerge != null) {
							OnMerge ();
						}
                    } else if (e.hasBuilding) {
                        Entity otherEntity = e.merge.otherEntity;

                        BuildingUtils.UpgradeBuilding (otherEntity);
                        e.RemoveMerge();
                        e.IsDestroy(true);
                        // The output of both buildings is collected, so nothing stored in the
                        // consumed building is lost.
                        BuildingUtils.CollectProducts (otherEntity);
                        BuildingUtils.CollectProducts (e);

                        CreateMergeEffect(otherEntity);
						SessionUtils.IncreaseMergeCount ();
                    } else if (e.hasAnimal) {
                        Entity otherEntity = e.merge.otherEntity;

                        AnimalUtils.UpgradeAnimal (otherEntity);
                        e.RemoveMerge();
                        AnimalUtils.CollectProducts (otherEntity);
                        AnimalUtils.CollectProducts (e);
                        e.IsDestroy(true);

                        CreateMergeEffect(otherEntity);
						SessionUtils.IncreaseMergeCount ();
                    }
                }

            }
        }

		void CreateMergeEffect(Entity e) {
			if (e.hasCrop || e.hasUnidentifiedCrop) {
				GameServices.GetAudioService ().PlayEffect ("cropmerged");
			} else if (e.hasBuilding) {
				GameServices.GetAudioService ().PlayEffect ("cropmerged");
			} else if (e.hasAnimal) {
				if (e.animal.data.id.Equals ("cow")) {
					GameServices.GetAudioService ().PlayEffect ("cow_merged");
				} else if (e.animal.data.id.Equals ("chicken")) {
					GameServices.GetAudioService ().PlayEffect ("chicken_merged");
				}
			}

			Entity fxEntity = pool.CreateEntity();

			// The effect spawns at the upgraded entity's position, so that entity must already
			// have a position.
			fxEntity.AddPosition(e.position.value);
			fxEntity.AddPrefab ("Merge");
			// The Particle flag hands this entity to ParticleDestroySystem once it has a view.
			fxEntity.IsParticle (true);
		}
	}
}
