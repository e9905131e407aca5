using Entitas;

namespace BrataRen.Farmest
{
    // Provides a prefab name on the object
    [Game]
    public class PrefabComponent : IComponent
    {
        /// <summary>
        /// Prefab name for this entity, held as a string.
        /// </summary>
        public string name;
    }
}
