/*
 * Field-less Entitas flag component that can be added to game entities.
 */
using Entitas;

namespace BrataRen.Farmest
{
    [Game]
    public class ComposterComponent : IComponent
    { }
}
