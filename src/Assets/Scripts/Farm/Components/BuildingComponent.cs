/*
 * Entitas component holding a building's grid data plus a float timestamp field.
 */
using Entitas;

namespace BrataRen.Farmest
{
	[Game]
	public class BuildingComponent : IComponent
	{
		public float previousUIUpdate;
		public BuildingGridData data;
	}
}
