/*
 * Loads the decoration JSON at the given Resources path into a map from decoration id to config;
 * the capacity ratio reads grid sizes from it.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
	public static class DecorationFactory
	{
		public static Dictionary<string, DecorationConfigData> CreateDefault (string path)
		{
			TextAsset jsonFile = Resources.Load<TextAsset>(path);
			return JsonConvert.DeserializeObject<Dictionary<string, DecorationConfigData>>(jsonFile.text);
		}
	}
}
