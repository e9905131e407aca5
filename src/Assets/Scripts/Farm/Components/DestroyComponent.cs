/*
 * Flag component; adding it makes DestroyEntitySystem remove the entity from the game pool.
 */
using Entitas;

namespace BrataRen.Farmest
{
    [Game]
    public class DestroyComponent : IComponent
    { }
}
