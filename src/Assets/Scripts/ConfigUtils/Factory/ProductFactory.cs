/*
 * Loads the product JSON into a map keyed by product id; the endgame analytics event adds one
 * inventory field per key.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class ProductFactory
	{
		public static Dictionary<string, ProductConfigData> CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<Dictionary<string, ProductConfigData>>(jsonFile.text);
		}
	}
}
