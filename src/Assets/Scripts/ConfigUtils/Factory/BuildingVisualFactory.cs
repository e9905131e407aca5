/*
 * Serves building sprites by building id and 1-based level. They come from an asset loaded from
 * Resources as "BuildingVisualFactory" and cached statically. Every getter resolves the building
 * through GetVisual. Tank and bubble getters then pick that building's input entry by product id
 * through GetInputVisual. Each getter then indexes the chosen sprite array at level - 1.
 */
using UnityEngine;
using System;

namespace BrataRen.Farmest
{
	[CreateAssetMenu]
	public class BuildingVisualFactory : ScriptableObject
	{
		[SerializeField]
		private BuildingVisualData[] buildingVisuals;

		private static BuildingVisualFactory instance;

		private BuildingVisualFactory () {}

		public static BuildingVisualFactory Instance {
			get {
				// Resources.Load returns null when no asset has that name. instance then stays
				// null, so the load is tried again on the next access.
				if (instance == null) {
					instance = Resources.Load<BuildingVisualFactory>("BuildingVisualFactory");
				}
				return instance;
			}
		}

		public Sprite GetBuildingSprite (string id, int level)
		{
			// Level 2 reads buildings[1]. Level 0 would index -1 and throw.
			return GetVisual (id).buildings [level - 1];
		}

		public Sprite GetBodySprite (string buildingId, int level)
		{
			return GetVisual (buildingId).bodies [level - 1];
		}

		public Sprite GetGlassSprite (string buildingId, int level)
		{
			return GetVisual (buildingId).glasses [level - 1];
		}

		public Sprite GetHeadTopSprite (string buildingId, int level)
		{
			return GetVisual (buildingId).headTops [level - 1];
		}

		public Sprite GetHeadBottomSprite (string buildingId, int level)
		{
			return GetVisual (buildingId).headBottoms [level - 1];
		}

		public Sprite GetTankSprite (string buildingId, string inputProductId, int level)
		{
			return GetInputVisual (buildingId, inputProductId).tanks [level - 1];
		}

		public Sprite GetBubbleSprite (string buildingId, string inputProductId, int level)
		{
			return GetInputVisual (buildingId, inputProductId).bubbles [level - 1];
		}

		private BuildingVisualData GetVisual (string id)
		{
			foreach (BuildingVisualData visualData in buildingVisuals) {
				if (visualData.id.Equals (id)) {
					return visualData;
				}
			}
			// An id with no entry gets the first building's visuals.
			return buildingVisuals [0]; // In case of something wrong
		}

		private BuildingInputVisualData GetInputVisual (string buildingId, string inputProductId)
		{
			BuildingVisualData visualData = GetVisual (buildingId);
			// Inputs are searched only within the resolved building, so an unknown building id
			// searches the first building's inputs.
			foreach (BuildingInputVisualData inputVisual in visualData.inputs) {
				if (inputVisual.id.Equals (inputProductId)) {
					return inputVisual;
				}
			}
			// An unknown input product id gets that building's first input entry.
			return visualData.inputs [0]; // In case of something wrong
		}
	}

	[Serializable]
	public class BuildingVisualData
	{
		public string id;
		public Sprite[] buildings;
		public Sprite[] bodies;
		public Sprite[] glasses;
		public Sprite[] headTops;
		public Sprite[] headBottoms;
		public BuildingInputVisualData[] inputs;
	}

	[Serializable]
	public class BuildingInputVisualData
	{
		public string id;
		public Sprite[] tanks;
		public Sprite[] bubbles;
	}
}
