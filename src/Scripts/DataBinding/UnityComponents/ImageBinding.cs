/*
 * Shows a bound Sprite in the attached Image, optionally resizing the Image to the sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class ImageBinding : ComponentBinding<Image, Sprite>
    {
        public bool setNativeSize;
        /// <summary>
        /// Used for values starting with '@': the rest of the string is a Resources path, and
        /// Resources.Load gives null when no sprite is found there.
        /// </summary>
        protected override Sprite LoadResource(string path)
        {
            Utils.DBLogger.LogWarning("Attempting to load sprite from path: " + path);
            return Resources.Load<Sprite>(path);
        }

        protected override void OnValueChanged(Sprite value)
        {
            component.sprite = value;
            if (setNativeSize)
            {
                component.SetNativeSize();
            }
        }
    }
}
