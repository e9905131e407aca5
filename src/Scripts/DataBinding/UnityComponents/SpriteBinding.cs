/*
 * Shows a bound Sprite on the attached SpriteRenderer. Values starting with '@' are loaded from
 * Resources by path.
 */
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class SpriteBinding : ComponentBinding<SpriteRenderer, Sprite>
    {
        protected override Sprite LoadResource(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        protected override void OnValueChanged(Sprite value)
        {
            component.sprite = value;
        }
    }
}
