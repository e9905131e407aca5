using UnityEngine;

namespace BrataRen.Farmest
{
	public static class GameFactory
	{
		public static GameData Create ()
		{
			GameData configData = new GameData
			{
				world = WorldUtils.Load(),
				player = PlayerUtils.Load(),
			};

			return configData;
		}
	}
}
