/*
 * Loads the crop JSON at the given Resources path and parses it into a map of crop config data
 * keyed by the JSON's top-level keys.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class CropFactory
	{
		public static Dictionary<string, CropConfigData> CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<Dictionary<string, CropConfigData>>(jsonFile.text);
		}
	}
}
