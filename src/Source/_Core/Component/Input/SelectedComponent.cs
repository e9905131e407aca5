/*
 * A data-free flag; MergeHighlightSystem reacts when an entity gains or loses it.
 */
namespace BrataRen.Farmest {
    using Entitas;


	[Game]
    public class SelectedComponent : IComponent {
    }
}
