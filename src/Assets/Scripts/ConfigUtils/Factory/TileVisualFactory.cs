/*
 * Holds tile sprites, plus the locked and tap-to-buy sprites, in a ScriptableObject loaded from
 * Resources on first access. Tile sprites are fetched by index, and GetNumberOfTileImage gives the
 * valid range.
 */
using UnityEngine;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class TileVisualFactory : ScriptableObject
	{
		[SerializeField]
		private Sprite[] tileVisuals;

        [SerializeField]
        private Sprite lockedTileVisual;

        [SerializeField]
        private Sprite tapToBuyVisual;

        private static TileVisualFactory instance;

		private TileVisualFactory () {}

		public static TileVisualFactory Instance {
			get {
				if (instance == null) {
					instance = Resources.Load<TileVisualFactory>("TileVisualFactory");
				}
				return instance;
			}
		}

		/// <summary>
		/// Valid i runs from 0 to GetNumberOfTileImage() - 1; any other value throws
		/// IndexOutOfRangeException.
		/// </summary>
		public Sprite GetTileImage (int i)
		{
			return tileVisuals[i];
		}

        public int GetNumberOfTileImage()
        {
            return tileVisuals.Length;
        }

        public Sprite GetLockedTileVisual()
        {
            return lockedTileVisual;
        }

        public Sprite GetTapToBuyVisual()
        {
            return tapToBuyVisual;
        }
	}
}
