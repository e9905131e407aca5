/*
 * Writes each new bound Vector2 to the RectTransform's sizeDelta.
 */
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class RectTransformSizeBinding : ComponentBinding<RectTransform,Vector2>
    {
        protected override void OnValueChanged(Vector2 newValue)
        {
            component.sizeDelta = newValue;
        }
    }
	
}
