/*
 * Sets the attached Toggle's isOn from a bound boolean; assigning isOn also runs the Toggle's
 * onValueChanged listeners.
 */
using UnityEngine.UI;
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ToggleBinding : ComponentBinding<Toggle, bool>
    {
        protected override void OnValueChanged(bool value)
        {
            component.isOn = value;
        }
    }
}
