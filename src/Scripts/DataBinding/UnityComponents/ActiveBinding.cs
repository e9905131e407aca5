/*
 * Shows or hides the child at index child of this RectTransform according to a bound boolean.
 */
using BrataRen.DataBinding.Utils;
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ActiveBinding : ComponentBinding<RectTransform, bool>
    {
        public int child = 0;
        protected override void OnValueChanged(bool value)
        {
            component.GetChild(child).gameObject.SetActive(value);
        }
    }
}
