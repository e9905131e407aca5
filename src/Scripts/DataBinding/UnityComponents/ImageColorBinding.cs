/*
 * Copies each new bound Color value to the Image's color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ImageColorBinding : ComponentBinding<Image,Color>
    {
        protected override void OnValueChanged(Color newValue)
        {
            component.color = newValue;
        }
    }
}
