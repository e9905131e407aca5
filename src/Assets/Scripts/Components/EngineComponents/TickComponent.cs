/*
 * Holds the counter value; SingleEntity allows one tick per pool, read as pool.tick.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.Farmest
{
    // Contains a tick
    [Game]
    [SingleEntity]
    public class TickComponent : IComponent
    {
        public ulong value;
    }
}
