/*
 * Loads the Resources text asset at path and deserializes its JSON object into BuildingConfigData
 * keyed by property name.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class BuildingFactory
	{
		public static Dictionary<string, BuildingConfigData> CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<Dictionary<string, BuildingConfigData>>(jsonFile.text);
		}
	}
}
