/*
 * Sends each new bound Vector2 to the ScrollRectSnapBack through its SetContentPosition method.
 */
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ScrollRectSnapBackPositionBinding : ComponentBinding<ScrollRectSnapBack,Vector2>
    {
        protected override void OnValueChanged(Vector2 newValue)
        {
            component.SetContentPosition(newValue);
        }
    }
	
}
