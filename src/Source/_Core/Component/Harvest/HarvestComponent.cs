/*
 * A data-free flag; HarvestSystem collects output from flagged entities and then clears the flag.
 */
namespace BrataRen.Farmest {
    using Entitas;


    [Game]
    public class HarvestComponent : IComponent {
    }
}
