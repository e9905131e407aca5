/*
 * A flag on effect entities; ParticleDestroySystem clears it and schedules their destruction.
 */
namespace BrataRen.Farmest {
    using Entitas;


    [Game]
    public class ParticleComponent : IComponent {
    }
}
