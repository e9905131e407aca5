/*
 * Makes the attached Button clickable or not according to a bound boolean.
 */
using UnityEngine.UI;
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ButtonInteractiveBinding : ComponentBinding<Button, bool>
    {
        protected override void OnValueChanged(bool newValue)
        {
            component.interactable = newValue;
        }
    }
}
