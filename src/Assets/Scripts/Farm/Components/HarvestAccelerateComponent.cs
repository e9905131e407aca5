/*
 * Single-entity component whose timer HarvestAccelerateSystem counts down until the component is
 * removed.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace BrataRen.Farmest
{
	[Game]
	[SingleEntity]
	public class HarvestAccelerateComponent : IComponent
	{
		public float timer;
	}
}
