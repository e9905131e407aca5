/*
 * Maps material ids to materials through a Resources-loaded ScriptableObject cached in a static
 * field. GetMaterial searches linearly and falls back to the first material for any unknown id, so
 * the array needs at least one entry.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class MaterialFactory : ScriptableObject
	{
		[SerializeField]
		private MaterialData[] materials;

		private static MaterialFactory instance;

		private MaterialFactory () {}

		public static MaterialFactory Instance {
			get {
				if (instance == null) {
					instance = Resources.Load<MaterialFactory>("MaterialFactory");
				}
				return instance;
			}
		}

		public Material GetMaterial (string id)
		{
			foreach (MaterialData visualData in materials) {
				if (visualData.id.Equals (id)) {
					return visualData.material;
				}
			}
			return materials[0].material; // In case of something wrong
		}
	}

	[Serializable]
	public class MaterialData
	{
		public string id;
		public Material material;
	}
}
