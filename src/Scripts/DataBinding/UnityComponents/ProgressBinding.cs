/*
 * Writes a bound float straight into the Image fill amount, with no animation.
 */
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ProgressBinding : ComponentBinding<Image, float>
    {
        protected override void OnValueChanged(float value)
        {
            component.fillAmount = value;
        }
    }
}
