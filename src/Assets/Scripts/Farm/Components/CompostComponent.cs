/*
 * Flag component with no fields; ComposterSystem processes every entity that carries it.
 */
using Entitas;

namespace BrataRen.Farmest
{
    [Game]
    public class CompostComponent : IComponent
    { }
}
