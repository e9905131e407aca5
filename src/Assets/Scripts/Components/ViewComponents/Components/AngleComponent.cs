/*
 * Euler angles that AngleSystem writes straight onto the view's transform.
 */
using UnityEngine;
using Entitas;

namespace BrataRen.Farmest
{
    [Game]
    public class AngleComponent : Entitas.IComponent
    {
        public Vector3 value;
    }
}
