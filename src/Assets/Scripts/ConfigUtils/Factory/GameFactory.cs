/*
 * Builds game state by loading the world and then the player, in initializer order.
 */
using UnityEngine;

namespace BrataRen.Farmest
{
	public static class GameFactory
	{
		public static GameData Create ()
		{
			return new GameData
			{
				world = WorldUtils.Load(),
				player = PlayerUtils.Load(),
			};
		}
	}
}
