/*
 * Reads the config data from the framework context under config_context/config_data. Also installs
 * the tutorials from the factory, setting each one's isCompleted from the player's saved flag when
 * a flag exists for its id.
 */
using System.Collections.Generic;
using BrataRen.Framework.Context;

namespace BrataRen.Farmest
{
	public static class ConfigUtils
	{
		public static ConfigData config
		{
			get
			{
				return Context.GetInstance().GetData("config_context", "config_data") as ConfigData;
			}
		}

		public static void InitTutorialData()
		{
			TutorialData[] tutorials = TutorialFactory.Create();
			Dictionary<string, bool> tutorialData = PlayerUtils.game.player.tutorialData;
			if (tutorialData != null)
			{
				foreach (TutorialData tutorial in tutorials)
				{
					if (tutorialData.ContainsKey(tutorial.id))
					{
						tutorial.isCompleted = tutorialData[tutorial.id];
					}
				}
			}
			config.tutorials = tutorials;
		}
	}
}
