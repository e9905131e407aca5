/*
 * Service around the player's daily challenge stored in game data. A new challenge is generated
 * once the player reaches the configured start level and the stored one is missing or did not
 * start today. Expiry fires an event and tries to generate a replacement. Completion pays coins
 * and XP, marks the challenge done and sells the crop entity matching each order. Started, expired
 * and completed events let other code react, and completion and generation are also reported to
 * analytics.
 */
using BrataRen.Farmest;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services;

using System;

using UnityEngine;

using Entitas;

[Serializable]
public class DailyChallengeOrder {
    public string type { get; set; }
    public int level { get; set; }
}

public class DailyChallengeProvider : IProvider, IService {
    public delegate void OnDailyChallengeStartedEventHandler();
    public delegate void OnDailyChallengeExpiredEventHandler();
    public delegate void OnDailyChallengeCompletedEventHandler();

    public event OnDailyChallengeStartedEventHandler OnDailyChallengeStarted;
    public event OnDailyChallengeExpiredEventHandler OnDailyChallengeExpired;
    public event OnDailyChallengeCompletedEventHandler OnDailyChallengeCompleted;


    private static GameData game {
        get { return (GameData)Context.GetInstance().GetData("game_context", "game_data"); }
    }

    // Public

    #region IService
    public void Awake() {

    }

    public void Start() {

    }
    #endregion

    #region IProvider
    public void Destroy() {

    }
    #endregion

    
    #region DailyChallengeService

    public DailyChallenge GetActiveChallenge() {
		return game.player.dailyChallenge;
	}

    /// <summary>
    /// startDate is compared with the local DateTime.Today, so a challenge from an earlier day is
    /// replaced even if it is not completed.
    /// </summary>
    public bool ShouldCreateNewChallenge() {
        if(game.player.xpLevel >= ConfigUtils.config.dailyChallenges.dailyChallengesStartLevel) {
            DailyChallenge challenge = GetActiveChallenge();
            if(challenge == null || !challenge.startDate.Equals(DateTime.Today))
                return true;
        }

        return false;
	}

	public bool CanCompleteChallenge(){
		if (IsChallengeActive()) {
			DailyChallenge dc = GetActiveChallenge();
			// Every order needs a crop entity of its exact type and level; an empty order list
			// counts as completable.
			foreach (DailyChallengeOrder order in dc.orders) {
				Entity crop = CropUtils.GetCrop(order.type, order.level);

				if (crop == null) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

    public void CompleteChallenge() {
        if(CanCompleteChallenge()) {
            Debug.Log("[DailyChallengeProvider] CHALLENGE COMPLETED");
            // Rewards are computed from the challenge's orders before the matching crops are sold.
            PlayerUtils.EarnSoftCurrency(DailyChallengeUtils.GetCoinReward(GetActiveChallenge()));
            PlayerUtils.AddXp((ulong)DailyChallengeUtils.GetXPReward(GetActiveChallenge()));
            game.player.dailyChallenge.isCompleted = true;
            foreach(DailyChallengeOrder order in game.player.dailyChallenge.orders) {
                Entity crop = CropUtils.GetCrop(order.type, order.level);
                CropUtils.SellCrop(crop, false);
            }

            // Notify listeners
            if(OnDailyChallengeCompleted != null)
                OnDailyChallengeCompleted();

            AnalyticsUtils.SendDailyChallengeEvent("collect", PlayerUtils.game.player.dailyChallenge);
        }
    }

    /// <summary>
    /// Expects an active challenge; it counts as expired once no remaining time is left, including
    /// exactly zero.
    /// </summary>
    public bool IsActiveChallengeExpired() {
        if(GetActiveChallenge().GetRemainingTime().TotalSeconds <= 0)
            return true;
        return false;
    }

    public void ExpireDailyChallengeAndCreateNew() {
        if(IsActiveChallengeExpired()) {
            // Notify listeners
            if(OnDailyChallengeExpired != null)
                OnDailyChallengeExpired();

            CreateNewDailyChallenge();
        }
    }

    public void CreateNewDailyChallenge() {
        // Generation is gated by the registered daily challenge service's check, so the started
        // event fires only when a challenge is actually created.
        if(GameServices.GetDailyChallenge().ShouldCreateNewChallenge()) {
            PlayerUtils.game.player.dailyChallenge = DailyChallengeUtils.CreateDailyChallenge();

            // Notify listeners
            if(OnDailyChallengeStarted != null)
                OnDailyChallengeStarted();

            AnalyticsUtils.SendDailyChallengeEvent("generate", PlayerUtils.game.player.dailyChallenge);
            Debug.Log("[DailyChallengeProvider] Created new daily challenge");
        }
    }

    public bool IsChallengeActive() {
        DailyChallenge challenge = GetActiveChallenge();
        return challenge != null && challenge.isCompleted == false;
    }

    #endregion
}
