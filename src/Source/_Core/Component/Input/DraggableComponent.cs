/*
 * A data-free flag component for marking an entity as draggable.
 */
namespace BrataRen.Farmest {
    using Entitas;


	[Game]
    public class DraggableComponent : IComponent {
    }
}
