/*
 * Loads the JSON at the given Resources path into a single UnidentifiedCropConfigData object.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class UnidentifiedCropFactory
	{
		public static UnidentifiedCropConfigData CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<UnidentifiedCropConfigData>(jsonFile.text);
		}
	}
}
