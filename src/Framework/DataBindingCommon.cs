using System;
using UnityEngine.UI;

namespace BrataRen.DataBinding.Common
{
    // Calls the Action held at its path when its button is clicked (popup buttons, boost buttons, share button).
    public class ButtonActionBinding : ComponentBinding<Button, Action>
    {
        private Action action;

        protected override void Awake()
        {
            base.Awake();
            component.onClick.AddListener(OnClick);
        }

        protected override void OnValueChanged(Action newValue)
        {
            action = newValue;
        }

        private void OnClick()
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
