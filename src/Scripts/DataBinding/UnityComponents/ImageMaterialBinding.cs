/*
 * Assigns a bound Material to the attached Image.
 */
using UnityEngine;
using UnityEngine.UI;
namespace BrataRen.DataBinding.UnityComponents
{
    public class ImageMaterialBinding : ComponentBinding<Image, Material>
    {
        protected override void OnValueChanged(Material value)
        {
            component.material = value;
        }
    }
}
