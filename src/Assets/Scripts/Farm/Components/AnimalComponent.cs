/*
 * Entitas component that attaches an animal's saved grid data to a game entity.
 */
using Entitas;

namespace BrataRen.Farmest
{
	[Game]
	public class AnimalComponent : IComponent
	{
		public AnimalGridData data;
	}
}
