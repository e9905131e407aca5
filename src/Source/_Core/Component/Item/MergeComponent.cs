/*
 * PlacementSystem adds it to a dropped entity, naming the entity that MergeSystem then upgrades.
 */
namespace BrataRen.Farmest {
    using Entitas;


	[Game]
    public class MergeComponent : IComponent {
        public Entity otherEntity;
    }
}
