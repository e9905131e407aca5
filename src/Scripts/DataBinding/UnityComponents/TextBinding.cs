/*
 * Copies a bound string into the attached UI Text.
 */
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class TextBinding : ComponentBinding<Text, string>
    {
        protected override void OnValueChanged(string value)
        {
            component.text = value;            
        }
    }
}
