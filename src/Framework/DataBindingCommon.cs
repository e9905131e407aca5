/*
 * Routes a UI Button's clicks to the Action most recently bound to it.
 */
using System;
using UnityEngine.UI;

namespace BrataRen.DataBinding.Common
{
    public class ButtonActionBinding : ComponentBinding<Button, Action>
    {
        private Action action;

        protected override void Awake()
        {
            base.Awake();
            // The click handler is registered once, after the base Awake. Each click calls
            // whatever action was last bound, and while the action is null clicks do nothing.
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
