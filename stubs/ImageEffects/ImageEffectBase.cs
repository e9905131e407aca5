// Stands in for Unity Standard Assets' ImageEffectBase (a camera post effect): the material of its shader.
// Nothing renders here, so nothing draws with it.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        private Material m_Material;

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                }
                return m_Material;
            }
        }
    }
}
