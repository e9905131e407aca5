/*
 * Schedules destruction of particle entities once they have a view. The Particle flag is cleared
 * at once, which removes the entity from the group so it is scheduled only once. Destroy is set
 * after the particle system's main duration has passed.
 */
namespace BrataRen.Farmest {
    using Entitas;
    using UnityEngine;


    public class ParticleDestroySystem : ISetPool, IInitializeSystem, IExecuteSystem {
        Pool pool;
        Group particleGroup;

        
        public void SetPool (Pool pool) {
            this.pool = pool;
        }

        public void Initialize () {
            particleGroup = pool.GetGroup (Matcher.AllOf(GameMatcher.Particle, GameMatcher.View));
        }

        public void Execute () {
            if (particleGroup.GetEntities().Length > 0) {
                foreach (Entity e in particleGroup.GetEntities()) {
                    DestroyParticle (e);
                }
            }
        }

		void DestroyParticle(Entity e) {
			e.IsParticle (false);
			// The delay is read from the ParticleSystem on the view's GameObject; for example, an
			// effect with a 1.5 second duration is flagged for destruction 1.5 seconds later.
			float delay = e.view.controller.gameObject.GetComponent<ParticleSystem> ().main.duration;
			Util.DelayedCall (delay, () => { e.IsDestroy (true); });
		}
	}
}
