/*
 * Serves crop sprites from a ScriptableObject asset named CropVisualFactory, loaded from Resources
 * on first use and cached in a static field. Lookups scan the inspector array by id, and an
 * unknown id falls back to the first entry, so the array must not be empty.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class CropVisualFactory : ScriptableObject
	{
		[SerializeField]
		private CropVisualData[] itemVisuals;

		private static CropVisualFactory instance;

		private CropVisualFactory () {}

		/// <summary>
		/// The cache is set only when a load succeeds, so a missing asset is looked up again on
		/// every access.
		/// </summary>
		public static CropVisualFactory Instance {
			get {
				if (instance == null) {
					instance = Resources.Load<CropVisualFactory>("CropVisualFactory");
				}
				return instance;
			}
		}

		public Sprite GetFruitImage (string id)
		{
			foreach (CropVisualData visualData in itemVisuals) {
				if (visualData.id.Equals (id)) {
					return visualData.fruit;
				}
			}
			return itemVisuals[0].fruit; // In case of something wrong
		}

		public Sprite GetCropImage (string id, int level, bool hasSeedBoost = false)
		{
			foreach (CropVisualData visualData in itemVisuals) {
				if (visualData.id.Equals (id)) {
                    // A level-1 crop with a seed boost shows the level2Seed sprite instead of the
                    // first tree sprite.
                    if(level == 1 & hasSeedBoost)
                    {
                        return visualData.level2Seed;
                    }
					// Levels start at 1, so level 3 uses trees[2]. level must lie between 1 and
					// the length of trees.
					return visualData.trees [level - 1];
				}
			}
			return itemVisuals[0].trees[level - 1]; // In case of something wrong
		}
	}

	[Serializable]
	public class CropVisualData
	{
		public string id;
		public Sprite[] trees;
		public Sprite level2Seed;
		public Sprite fruit;
	}
}
