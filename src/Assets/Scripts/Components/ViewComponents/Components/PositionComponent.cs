/*
 * Position that PositionSystem pushes to the view controller, which then re-sorts the view.
 */
using UnityEngine;
using Entitas;

namespace BrataRen.Farmest
{
    [Game]
    public class PositionComponent : Entitas.IComponent
    {
        public Vector3 value;
    }
}
