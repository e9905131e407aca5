/*
 * Holds the key that HarvestParticleSystem passes on to choose a particle material.
 */
namespace BrataRen.Farmest {
	using Entitas;


    [Game]
    public class HarvestParticleComponent : IComponent {
		public string type; 
	}
}
