/*
 * Sets sceneObject active from a bound boolean, reversed when invert is set: true with invert
 * hides the object.
 */
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class GameObjectToggleBinding : ComponentBinding<GameObject, bool>
    {
        public GameObject sceneObject;
        public bool invert;

        protected override void OnValueChanged(bool enable)
        {
			sceneObject.SetActive(invert ? !enable : enable);
        }
    }
}
