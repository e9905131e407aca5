/*
 * Stretches the Transform along x to a bound float, keeping y and z.
 */
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ScaleProgressBinding : ComponentBinding<Transform, float>
    {
        public Vector2 minMaxValues;
        protected override void OnValueChanged(float value)
        {
            // The value is clamped to minMaxValues: with (0, 1), a value of 1.4 gives an x scale
            // of 1.
            value = Mathf.Clamp(value, minMaxValues.x, minMaxValues.y);
            component.localScale = new Vector3(value, component.localScale.y, component.localScale.z);
        }
    }
}
