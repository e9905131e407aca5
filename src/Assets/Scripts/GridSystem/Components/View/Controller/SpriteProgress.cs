/*
 * Shows progress by setting the fill's x scale to the value clamped to 0..1; 1.4 gives 1.
 */
using UnityEngine;

namespace BrataRen.Farmest
{
    public class SpriteProgress : MonoBehaviour
    {
        public Transform fill;

        public void SetValue(float normalized)
        {
            Vector3 scale = fill.localScale;
            scale.x = Mathf.Clamp01(normalized);
            fill.localScale = scale;
        }
    }
}
