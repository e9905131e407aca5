/*
 * A data-free flag component for marking an entity as dragged.
 */
namespace BrataRen.Farmest {
    using Entitas;


	[Game]
    public class DraggedComponent : IComponent {
    }
}
