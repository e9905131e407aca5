/*
 * Text that AddObjectNameSystem copies onto the view's GameObject name.
 */
using Entitas;

namespace BrataRen.Farmest
{
    // Contains the name
    [Game]
    public sealed class ObjectNameComponent : IComponent
    {
        public string name;
    }
}
