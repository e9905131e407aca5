/*
 * Provides per-product sprites and harvest particle materials from a Resources-loaded, statically
 * cached ScriptableObject. Both lookups scan the same array by id and fall back to the first entry
 * when nothing matches. An unknown id therefore gets the first product's sprite and material.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class ProductVisualFactory : ScriptableObject
	{
		[SerializeField]
		private ProductVisualData[] productVisuals;

		private static ProductVisualFactory instance;

		private ProductVisualFactory () {}

		public static ProductVisualFactory Instance {
			get {
				if (instance == null) {
					instance = Resources.Load<ProductVisualFactory>("ProductVisualFactory");
				}
				return instance;
			}
		}

		public Sprite GetProductImage (string id)
		{
			foreach (ProductVisualData visualData in productVisuals) {
				if (visualData.id.Equals (id)) {
					return visualData.fruit;
				}
			}
			return productVisuals[0].fruit; // In case of something wrong
		}

		/// <summary>
		/// Searches linearly like GetProductImage; an empty array throws IndexOutOfRangeException.
		/// </summary>
		public Material GetCropHarvestMaterial(string id)
		{
			foreach(ProductVisualData visualData in productVisuals){
				if(visualData.id.Equals(id)){
					return visualData.particleMaterial;
				}
			}
			return productVisuals [0].particleMaterial;
		}
	}

	[Serializable]
	public class ProductVisualData
	{
		public string id;
		public Sprite fruit;
		public Material particleMaterial;
	}
}
