using System.Xml.Serialization;
using Entitas;

namespace BrataRen.Farmest
{
    // Provides a component on the object
    [Game]
    public class TileComponent : IComponent
    {
        /// <summary>
        /// Tile data, plus the grid entity that owns the tile and its integer cell in that grid.
        /// </summary>
        public TileData data;
        public Entity gridEntity;
        public IntVector2 position;
    }
}
