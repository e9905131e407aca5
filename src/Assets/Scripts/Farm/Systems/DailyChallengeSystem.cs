/*
 * Creates a daily challenge when the systems start. Each frame it checks the active challenge and,
 * once that challenge has expired, replaces it with a new one.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
	public class DailyChallengeSystem : ISetPool, IInitializeSystem, IExecuteSystem
	{
		private Pool pool;
		public void SetPool (Pool pool)
		{
			this.pool = pool;
		}
		
		public void Initialize () {
			GameServices.GetDailyChallenge().CreateNewDailyChallenge();
		}

		public void Execute ()
		{
			// While there is no active challenge, nothing happens; expiry is only checked for an
			// existing challenge.
			if (GameServices.GetDailyChallenge().GetActiveChallenge() != null && GameServices.GetDailyChallenge().IsActiveChallengeExpired())
			{
				GameServices.GetDailyChallenge().ExpireDailyChallengeAndCreateNew();
			}
		}
	}
}
