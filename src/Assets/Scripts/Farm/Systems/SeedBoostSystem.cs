/*
 * Counts down the single SeedBoost timer each frame and removes the component at zero. The
 * countdown pauses entirely while the player owns a permanent seed boost.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
	public class SeedBoostSystem : ISetPool, IExecuteSystem
	{
		Pool pool;
		public void SetPool (Pool pool)
		{
			this.pool = pool;
		}

		public void Execute ()
		{
			// With a permanent boost, the temporary timer never decreases and the component stays.
			if (pool.hasSeedBoost && !PlayerUtils.game.player.hasPermanentSeedBoost)
			{
				float timeDiff = Time.deltaTime;
				if (timeDiff > 0)
				{
					AddSeedBoostTime(timeDiff);
				}
			}
		}

		public void AddSeedBoostTime(float timeDiff)
		{
			pool.seedBoost.timer -= timeDiff;
			if (pool.seedBoost.timer <= 0)
			{
				// The UI refresh below also runs on the frame the component is removed.
				pool.RemoveSeedBoost();
			}
			

			UiUtils.UpdateSeedBoost();
		}

	}
}
