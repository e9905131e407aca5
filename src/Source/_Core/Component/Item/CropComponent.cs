/*
 * Attaches crop grid data to an entity; placement, merge, harvest and highlight code read it.
 */
namespace BrataRen.Farmest {
    using Entitas;


	[Game]
    public class CropComponent : IComponent {
        public CropGridData data;
    }
}
