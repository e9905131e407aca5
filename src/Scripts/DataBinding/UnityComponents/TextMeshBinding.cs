/*
 * Shows a bound string in a TextMeshProUGUI through format. For example, 'Gold: {0}' with '12'
 * displays 'Gold: 12'.
 */
using BrataRen.DataBinding.Core;
using TMPro;
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class TextMeshBinding : ComponentBinding<TextMeshProUGUI, string>
    {
        public string format = "{0}";

        protected override void OnValueChanged(string value)
        {
            component.text = string.Format(format, value);
        }
    }
}
