using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class UnidentifiedCropFactory
	{
		public static UnidentifiedCropConfigData CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			UnidentifiedCropConfigData configData = JsonConvert.DeserializeObject<UnidentifiedCropConfigData>(jsonFile.text);
			return configData;
		}
	}
}
