/*
 * Lays out one static crop sprite for every crop type and growth level in a grid, so crop art can
 * be viewed side by side. Each config crop gets its own row, and each level of that crop gets a
 * column.
 */
using System.Collections.Generic;
using BrataRen.Farmest;
using UnityEngine;

public class CropPreview : MonoBehaviour
{

	Dictionary<string, GameObject> crops = new Dictionary<string, GameObject>();
	void Start () {
		ConfigData config = ConfigFactory.Create(string.Empty);
		// There are as many columns as the tomato has levels and one row per crop; indexing
		// "tomato" throws KeyNotFoundException if the config has no such crop.
		GridConfigComponent gridConfig = new GridConfigComponent()
		{
			gridSize = new IntVector2(config.crops["tomato"].maxLevel, config.crops.Count),
			tileSize = new Vector2(2,4),
			spacing = new Vector2(0,0),
			gridCenter = new Vector2(0,0)
		};
		GameObject _cropPrefab = Resources.Load<GameObject>("Crop");
		var j = 0;
		foreach (var cropKVP in config.crops)
		{
			for (int i = 0; i < cropKVP.Value.maxLevel; i++)
			{
				GameObject crop = Instantiate(_cropPrefab);
				Vector3 position = GridUtils.GetWorldGridPosition(gridConfig, new IntVector2(i, j));
				// Keys combine the crop id, an underscore and the zero-based column, for example
				// "tomato_0".
				crops.Add(cropKVP.Value.id + '_' + i, crop);
				crop.transform.position = position;
				// Sprite levels start at 1, so column i shows level i+1.
				crop.GetComponent<CropViewController>().visual.sprite = CropVisualFactory.Instance.GetCropImage(cropKVP.Value.id, i+1, false);
				// Disabling the controller stops Unity from calling its per-frame methods on
				// preview crops.
				crop.GetComponent<CropViewController>().enabled = false;
			}

			j++;
		}
	}

}
