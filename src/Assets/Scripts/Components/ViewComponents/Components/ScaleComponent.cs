/*
 * Scale vector that ScaleSystem copies to the view controller's scale.
 */
using UnityEngine;
using Entitas;

namespace BrataRen.Farmest
{
    [Game]
    public class ScaleComponent : Entitas.IComponent
    {
        public Vector3 value;
    }
}
