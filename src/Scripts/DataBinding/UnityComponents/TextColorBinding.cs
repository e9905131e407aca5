/*
 * Copies each new bound Color value to the Text's color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class TextColorBinding : ComponentBinding<Text,Color>
    {
        protected override void OnValueChanged(Color value)
        {
            component.color = value;
        }
    }
}
