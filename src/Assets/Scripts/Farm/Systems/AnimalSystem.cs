/*
 * Each frame, advances the timers of every animal entity that has a view. The step is the frame
 * time, multiplied by 25 in debug mode and then by the player's permanent time boost.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
	public class AnimalSystem : ISetPool, IInitializeSystem, IExecuteSystem
	{
		Pool pool;
		Group itemGroup;

		public void SetPool (Pool pool)
		{
			this.pool = pool;
		}

		public void Initialize()
		{
			itemGroup = pool.GetGroup(Matcher.AllOf(GameMatcher.Animal, GameMatcher.View));
		}

		public void Execute()
		{
		    float timeDiff;
		    if (Main.DEBUG_MODE)
		    {
		        // Debug mode runs animal timers 25 times faster than real time.
		        timeDiff = Time.deltaTime * 25;
		    }
		    else
		    {
		        timeDiff = Time.deltaTime;
		    }

		    timeDiff *= PlayerUtils.game.player.permanentTimeBoost;

            // A zero step, such as a paused frame or a zero boost, skips the whole loop.
            if (timeDiff > 0)
			{
				foreach (Entity e in itemGroup.GetEntities())
				{
					AnimalUtils.AddTimeForAnimals(e, timeDiff);	
				}
			}
		}
	}
}
