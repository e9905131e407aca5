/*
 * Counts down the single HarvestAccelerate timer by the frame time. The component is removed once
 * the timer reaches zero or below, and the harvest-accelerate UI is refreshed on every step.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
	public class HarvestAccelerateSystem : ISetPool, IExecuteSystem
	{
		Pool pool;
		public void SetPool (Pool pool)
		{
			this.pool = pool;
		}

		public void Execute ()
		{
			if (pool.hasHarvestAccelerate)
			{
				// Unlike the growth systems, this step has no debug multiplier and no permanent
				// time boost.
				float timeDiff = Time.deltaTime;
				if (timeDiff > 0)
				{
					AddAccelerateTime(timeDiff);
				}
			}
		}

		public void AddAccelerateTime(float timeDiff)
		{
			pool.harvestAccelerate.timer -= timeDiff;
			if (pool.harvestAccelerate.timer <= 0)
			{
				// Removal happens before the UI refresh, so the refresh can run after the
				// component is gone.
				pool.RemoveHarvestAccelerate();
			}


			UiUtils.UpdateHarvestAccelerate();
		}
	}
}
