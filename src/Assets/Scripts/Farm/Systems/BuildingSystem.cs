/*
 * Each frame, advances every building entity that has a view. The step is scaled by the debug
 * speed-up and the player's permanent time boost, exactly as for animals and crops.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
	public class BuildingSystem : ISetPool, IInitializeSystem, IExecuteSystem
	{
		Pool pool;
		Group buildingGroup;
		private float lastDeltaTime = 0;
		public void SetPool (Pool pool)
		{
			this.pool = pool;
		}

		public void Initialize()
		{
			buildingGroup = pool.GetGroup(Matcher.AllOf(GameMatcher.Building, GameMatcher.View));
		}

		public void Execute()
		{
		    float timeDiff;
		    if (Main.DEBUG_MODE)
		    {
		        // In debug mode, building timers run 25 times faster.
		        timeDiff = Time.deltaTime * 25;
		    }
		    else
		    {
		        timeDiff = Time.deltaTime;
		    }
            timeDiff *= PlayerUtils.game.player.permanentTimeBoost;


            // A step of zero or less skips the update, so a zero boost freezes buildings.
            if (timeDiff > 0)
			{
				foreach (Entity e in buildingGroup.GetEntities())
				{
					BuildingUtils.AddTimeForBuildings(e, timeDiff);
				}
			}
		}
	}
}
