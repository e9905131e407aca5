/*
 * Loads the Resources text asset at path and deserializes its JSON into AdsConfigData.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class AdsConfigFactory
	{
		public static AdsConfigData CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<AdsConfigData>(jsonFile.text);
		}
	}
}
