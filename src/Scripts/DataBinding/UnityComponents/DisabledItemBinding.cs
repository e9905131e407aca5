/*
 * Turns a bound integer state into the look of an item: image colour, a lock marker and an
 * optional button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class DisabledItemBinding : ComponentBinding<Image, int>
    {
        public GameObject lockImage;
        public Button button;
        protected override void OnValueChanged(int newValue)
        {
            // A value of 1 turns the image black, shows the lock and disables the button. A value
            // of 2 keeps the normal colour and hides the lock but still disables the button. Any
            // other value restores the full, clickable look.
            if (newValue == 1)
            {
                if (button != null)
                {
                    button.interactable = false;
                }
                component.color = Color.black;
                lockImage.SetActive(true);
            }
            else if (newValue == 2)
            {
                component.color = Color.white;
                lockImage.SetActive(false);

                if (button != null)
                {
                    button.interactable = false;
                }
            }
            else
            {
                if (button != null)
                {
                    button.interactable = true;
                }
                component.color = Color.white;
                lockImage.SetActive(false);
            }
        }
    }
}
