/*
 * The single grid, holding two entity arrays indexed by cell: one for placed items and one for
 * tiles.
 */
namespace BrataRen.Farmest {
	using Entitas;
	using Entitas.CodeGenerator;


	[Game][SingleEntity]
	public class GridComponent : IComponent {
		public Entity[,] items;
		public Entity[,] tiles;
	}

}
