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
			Dictionary<string, AnimalConfigData> configData = JsonConvert.DeserializeObject<Dictionary<string, AnimalConfigData>>(jsonFile.text);
			return configData;
		}
	}
}
