using UnityEngine;

namespace BrataRen.Farmest
{
    // Progress bar made of sprites: the fill is scaled along x from 0 (empty) to 1 (full).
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
