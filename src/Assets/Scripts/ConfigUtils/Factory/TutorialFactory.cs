/*
 * Reads Data/tutorial, passes its text through TutorialJsonParser with the UI context, and
 * deserializes the result into a TutorialData array.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Farmest
{
	public static class TutorialFactory
	{
		public static TutorialData[] Create ()
		{
			TextAsset jsonFile = Resources.Load<TextAsset>( "Data/tutorial");
			string parsedJson = TutorialJsonParser.Parse(UiUtils.uiContext, jsonFile.text);
			return JsonConvert.DeserializeObject<TutorialData[]>(parsedJson);
		}

	}
}
