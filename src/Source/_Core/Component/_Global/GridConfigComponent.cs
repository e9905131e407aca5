/*
 * Holds the grid size, tile size, spacing and center that the code uses to map cells to world
 * positions; ShallowCopy returns a memberwise clone.
 */
namespace BrataRen.Farmest {
	using UnityEngine;
	using Entitas;


	[Game]
	public class GridConfigComponent : IComponent {
		public IntVector2 gridSize;
		public Vector2 tileSize;
		public Vector2 spacing;
		public Vector2 gridCenter;

		public GridConfigComponent ShallowCopy() {
			return (GridConfigComponent)this.MemberwiseClone ();
		}
	}

}
