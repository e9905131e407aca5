/*
 * Entitas component that attaches a decoration's saved grid data to a game entity.
 */
using Entitas;

namespace BrataRen.Farmest
{
	[Game]
	public class DecorationComponent : IComponent
	{
		public DecorationGridData data;
	}
}
