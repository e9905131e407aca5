/*
 * Looks up utility sprites by id in a ScriptableObject loaded from Resources on first use and
 * cached statically. Unknown ids fall back to the first sprite, so the array must hold at least
 * one entry.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class UtilVisualFactory : ScriptableObject
	{
		[SerializeField]
		private UtilVisualData[] visuals;

		private static UtilVisualFactory instance;

		private UtilVisualFactory () {}

		public static UtilVisualFactory Instance {
			get {
				if (instance == null) {
					instance = Resources.Load<UtilVisualFactory>("UtilVisualFactory");
				}
				return instance;
			}
		}

		public Sprite GetSprite(string id)
		{
			foreach(UtilVisualData visual in visuals){
				if(visual.id.Equals(id)) {
					return visual.sprite;
				}
			}
			return visuals [0].sprite;
		}
	}

	[Serializable]
	public class UtilVisualData
	{
		public string id;
		public Sprite sprite;
	}
}
