/*
 * Single-entity Entitas component holding the game's current GameStatus value.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.Farmest
{
	[Game]
	[SingleEntity]
	public class GameStatusComponent : IComponent
	{
		public GameStatus value;
	}
}
