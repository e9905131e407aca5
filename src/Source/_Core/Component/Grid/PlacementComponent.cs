/*
 * A move request for an item, naming the target grid and cell; PlacementSystem consumes it and
 * then removes it.
 */
namespace BrataRen.Farmest {
    using Entitas;
    using UnityEngine;


	[Game]
    public class PlacementComponent : IComponent {
        public Entity gridEntity;
        public IntVector2 position;
    }
}
