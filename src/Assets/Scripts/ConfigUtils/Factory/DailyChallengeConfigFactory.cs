/*
 * Loads the daily challenge JSON at the given Resources path and parses it into one
 * DailyChallengeConfigData object.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class DailyChallengeConfigFactory
	{
		public static DailyChallengeConfigData CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<DailyChallengeConfigData>(jsonFile.text);
		}
	}
}
