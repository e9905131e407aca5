/*
 * Each frame, this sets the renderer material of every harvest-particle entity that has a view,
 * choosing the material through ProductVisualFactory by the entity's harvestParticle type.
 */
namespace BrataRen.Farmest {
    using Entitas;
    using UnityEngine;


	public class HarvestParticleSystem : ISetPool, IInitializeSystem, IExecuteSystem {
        Pool pool;
		Group particleGroup;


		public void SetPool (Pool pool) {
            this.pool = pool;
        }

		public void Initialize () {
			particleGroup = pool.GetGroup (Matcher.AllOf (GameMatcher.HarvestParticle, GameMatcher.View));
        }

		public void Execute () {
			if (particleGroup.GetEntities ().Length > 0) {
				foreach (Entity e in particleGroup.GetEntities()) {
					 // The components are never removed here, so the material is assigned again on
					 // every frame while the entity keeps both of them.
					 e.view.controller.gameObject.GetComponent<ParticleSystemRenderer> ().material = ProductVisualFactory.Instance.GetCropHarvestMaterial (e.harvestParticle.type);
				}
			}
		}
	}
}
