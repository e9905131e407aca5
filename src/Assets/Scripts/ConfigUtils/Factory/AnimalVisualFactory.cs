/*
 * A ScriptableObject of pen sprites per animal id. It is loaded from Resources as
 * "AnimalVisualFactory" on first use and cached in a static, and lookups scan the array for the
 * id.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class AnimalVisualFactory : ScriptableObject
	{
		[SerializeField]
		private AnimalVisualData[] animalVisuals;

		private static AnimalVisualFactory instance;

		private AnimalVisualFactory () {}

		public static AnimalVisualFactory Instance {
			get {
				if (instance == null) {
					instance = Resources.Load<AnimalVisualFactory>("AnimalVisualFactory");
				}
				return instance;
			}
		}

		public AnimalVisualData GetFence (string id)
		{
			foreach (AnimalVisualData visualData in animalVisuals) {
				if (visualData.id.Equals (id)) {
					return visualData;
				}
			}
			// An unknown id falls back to the first entry instead of null. An empty array throws
			// here.
			return animalVisuals [0]; // In case of something wrong
		}

		public Sprite GetPreviewSprite (string id, int level)
		{
			// level is 1-based: level 1 reads previewSprites[0].
			return GetFence (id).previewSprites [level - 1];
		}
	}

	[Serializable]
	public class AnimalVisualData
	{
		public string id;
		public Sprite penBase;
		public Sprite penFront;
		public Sprite[] previewSprites;
	}
}
