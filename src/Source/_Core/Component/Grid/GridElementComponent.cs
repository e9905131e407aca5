/*
 * Records which grid entity holds an item, the item's origin cell there and its footprint size in
 * cells.
 */
namespace BrataRen.Farmest {
    using Entitas;
    using UnityEngine;

    
    [Game]
    public class GridElementComponent : IComponent {
        public Entity gridEntity;
        public IntVector2 origin;
		public IntVector2 size;
    }
}
