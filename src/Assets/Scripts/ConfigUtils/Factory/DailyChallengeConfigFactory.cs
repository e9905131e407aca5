using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class DailyChallengeConfigFactory
	{
		public static DailyChallengeConfigData CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			DailyChallengeConfigData configData = JsonConvert.DeserializeObject<DailyChallengeConfigData>(jsonFile.text);
			return configData;
		}
	}
}
