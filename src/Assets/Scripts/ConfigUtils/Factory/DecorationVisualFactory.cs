/*
 * Supplies decoration sprites from a ScriptableObject asset loaded from Resources on first access
 * and cached statically. GetDecorationSprite scans for a matching id and returns the first entry's
 * sprite for an unknown id, which throws if the array is empty.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class DecorationVisualFactory : ScriptableObject
	{
		[SerializeField]
		private DecorationVisualData[] decorationVisuals;

		private static DecorationVisualFactory instance;

		private DecorationVisualFactory () {}

		public static DecorationVisualFactory Instance {
			get {
				if (instance == null) {
					instance = Resources.Load<DecorationVisualFactory>("DecorationVisualFactory");
				}
				return instance;
			}
		}

		public Sprite GetDecorationSprite (string id)
		{
			foreach (DecorationVisualData visualData in decorationVisuals) {
				if (visualData.id.Equals (id)) {
					return visualData.sprite;
				}
			}
			return decorationVisuals[0].sprite; // In case of something wrong
		}
	}

	[Serializable]
	public class DecorationVisualData
	{
		public string id;
		public Sprite sprite;
	}
}
