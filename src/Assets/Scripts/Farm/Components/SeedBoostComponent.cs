/*
 * Single-entity component whose countdown timer SeedBoostSystem decrements each frame until it is
 * removed.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.Farmest
{
	[Game]
	[SingleEntity]
	public class SeedBoostComponent : IComponent
	{
		public float timer;
	}
}
