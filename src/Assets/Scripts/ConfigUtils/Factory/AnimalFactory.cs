/*
 * Loads the Resources text asset at path and deserializes its JSON object into AnimalConfigData
 * keyed by property name.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class AnimalFactory
	{
		public static Dictionary<string, AnimalConfigData> CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<Dictionary<string, AnimalConfigData>>(jsonFile.text);
		}
	}
}
