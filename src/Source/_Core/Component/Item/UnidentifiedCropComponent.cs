/*
 * Holds unidentified-crop data for an entity, together with a visibility flag.
 */
namespace BrataRen.Farmest {
    using Entitas;


	[Game]
    public class UnidentifiedCropComponent : IComponent {
        public UnidentifiedCropData data;
        public bool isVisible;
    }
}
