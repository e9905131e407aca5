/*
 * Decides whether the starter and booster offers are shown, using UTC activation times saved in
 * the DB under two keys per offer. Each offer can activate twice. A first activation lasts one
 * day, then the offer stays off until four days after it. A second, last-chance activation lasts
 * one more day, after which the offer does not return. Activations are written only when the
 * caller passes canInitiateEvent, so plain queries never start an offer. The booster also waits
 * until the starter pack is owned or used twice, and two days have passed since the last starter
 * activation.
 */
using BrataRen.Farmest;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services;

using System;
using System.Globalization;

using UnityEngine;

using Entitas;

/// <summary>
/// Result of an offer query: timeLeft is zero whenever isActive is false, isNewActivation marks the
/// call that wrote an activation time, and isLastChance marks the second activation.
/// </summary>
public class OfferStatus {
    public bool isActive { get; set; }
    public TimeSpan timeLeft { get; set; }
    public bool isNewActivation { get; set; }
    public bool isLastChance { get; set; }
}

public class OfferProvider : IProvider, IService {
    public static string OFFER_STARTER_PACK = "OFFER_STARTER_PACK";
    public static string OFFER_BOOSTER_PACK = "OFFER_BOOSTER_PACK";

    /// <summary>
    /// Times are stored with ToString and read with DateTime.Parse, both using the invariant
    /// culture, so the round trip does not depend on the device locale.
    /// </summary>
    private string starterPack_activationDbKey1 = OFFER_STARTER_PACK + "_activation1";
    private string starterPack_activationDbKey2 = OFFER_STARTER_PACK + "_activation2";
    private TimeSpan starterPack_activeDuration = TimeSpan.FromDays(1);
    /// <summary>
    /// Measured from the first activation, not from its end, so the offer is off for three days
    /// between activations.
    /// </summary>
    private TimeSpan starterPack_activationsMinDelta = TimeSpan.FromDays(4);

    private string boosterPack_activationDbKey1 = OFFER_BOOSTER_PACK + "_activation1";
    private string boosterPack_activationDbKey2 = OFFER_BOOSTER_PACK + "_activation2";
    /// <summary>
    /// Added to the starter pack's active duration, so the booster stays off until two days after
    /// the last starter activation.
    /// </summary>
    private TimeSpan boosterPack_delayAfterStarterPack = TimeSpan.FromDays(1);
    private TimeSpan boosterPack_activeDuration = TimeSpan.FromDays(1);
    private TimeSpan boosterPack_activationsMinDelta = TimeSpan.FromDays(4);

    /// <summary>
    /// gameIndex and the player's XP level gate both offers; an unknown offerName, or a player
    /// below the gate, falls through to an inactive status. Example for the starter pack with
    /// canInitiateEvent: a first call at time T stores T and returns one day left, and a call at T
    /// + 6 hours returns 18 hours left. At T + 2 days it is inactive. At T + 4 days or later, a
    /// call stores the second time and returns a last-chance activation, which ends one day later.
    /// </summary>
    public OfferStatus GetOfferStatus(string offerName, bool canInitiateEvent = false) {
        // game_index defaults to 0, so the offers stay off until it is stored as 2 or more.
        int gameIndex = GameServices.GetDB().GetInt("game_index", 0);
        int curPlayerXpLevel = ((GameData)Context.GetInstance().GetData("game_context", "game_data")).player.xpLevel;

        // Determine the status of the Starter Pack
        if(offerName == OFFER_STARTER_PACK) {

            // Offer is accessible on second game runtime, at level 3+
            if(gameIndex >= 2 && curPlayerXpLevel >= 3) {
                string activationDate_1_strUTC = GameServices.GetDB().GetString(starterPack_activationDbKey1, string.Empty);
                // An empty stored string means no activation yet.
                if(activationDate_1_strUTC == string.Empty) {
                    if(canInitiateEvent) {
                        GameServices.GetDB().SetString(starterPack_activationDbKey1, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture), true);
                        // A new activation reports the full active duration as time left.
                        return new OfferStatus() { isActive = true, timeLeft = starterPack_activeDuration, isNewActivation = true, isLastChance = false };
                    } else {
                        // Without canInitiateEvent nothing is stored, and the offer reports
                        // inactive even though the player is eligible.
                        return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
                    }
                } else {
                    DateTime activationDate_1 = DateTime.Parse(activationDate_1_strUTC, CultureInfo.InvariantCulture);
                    TimeSpan timeDelta = DateTime.UtcNow.Subtract(activationDate_1);
                    // Still within the first day: timeLeft counts down from the stored time.
                    if(timeDelta < starterPack_activeDuration) {
                        return new OfferStatus() { isActive = true, timeLeft = starterPack_activeDuration.Subtract(timeDelta), isNewActivation = false, isLastChance = false };

                    } else if(timeDelta < starterPack_activationsMinDelta) {
                        return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };

                    } else {
                        // Check second activation status
                        string activationDate_2_strUTC = GameServices.GetDB().GetString(starterPack_activationDbKey2, string.Empty);
                        // The second activation becomes possible only once four days have passed
                        // since the first.
                        if(activationDate_2_strUTC == string.Empty) {
                            if(canInitiateEvent) {
                                GameServices.GetDB().SetString(starterPack_activationDbKey2, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture), true);
                                return new OfferStatus() { isActive = true, timeLeft = starterPack_activeDuration, isNewActivation = true, isLastChance = true };
                            } else {
                                return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
                            }

                        } else {
                            DateTime activationDate_2 = DateTime.Parse(activationDate_2_strUTC, CultureInfo.InvariantCulture);
                            TimeSpan timeDelta_2 = DateTime.UtcNow.Subtract(activationDate_2);
                            if(timeDelta_2 < starterPack_activeDuration) {
                                return new OfferStatus() { isActive = true, timeLeft = starterPack_activeDuration.Subtract(timeDelta_2), isNewActivation = false, isLastChance = true };
                            }else {
                                // After the second activation's day ends the starter offer stays
                                // off, as there is no further activation key.
                                return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
                            }
                        }
                    }
                }
            }

        // Determine the status of the Booster Pack
        } else if(offerName == OFFER_BOOSTER_PACK) {

            // Offer is accessible only after the starter pack is owned or has been activated twice
            string activationDate_1_strUTC_starterPack = GameServices.GetDB().GetString(starterPack_activationDbKey1, string.Empty);
            string activationDate_2_strUTC_starterPack = GameServices.GetDB().GetString(starterPack_activationDbKey2, string.Empty);
            bool hasActivatedStarterPackPreviously = false;
            // Owning the starter pack unlocks the booster even with no starter activation
            // recorded; otherwise both starter activations must exist.
            if(GameServices.GetStoreManager().hasStarterPack || (activationDate_1_strUTC_starterPack != string.Empty && activationDate_2_strUTC_starterPack != string.Empty)) {
                hasActivatedStarterPackPreviously = true;
            }
            if(hasActivatedStarterPackPreviously == false) {
                return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
            }
        
            // No need to activate it while the starter pack is active or within the delay after it
            DateTime lastStarterPackActivation_strUTC;
            if(activationDate_2_strUTC_starterPack != string.Empty) {
                lastStarterPackActivation_strUTC = DateTime.Parse(activationDate_2_strUTC_starterPack, CultureInfo.InvariantCulture);
            }else if(activationDate_1_strUTC_starterPack != string.Empty) {
                lastStarterPackActivation_strUTC = DateTime.Parse(activationDate_1_strUTC_starterPack, CultureInfo.InvariantCulture);
            }else {
                // With no starter activation, MinValue makes the time since it huge, so the wait
                // below never blocks.
                lastStarterPackActivation_strUTC = DateTime.MinValue;
            }

            TimeSpan timeDelta_starterPack = DateTime.UtcNow.Subtract(lastStarterPackActivation_strUTC);
            // Example: a last starter activation at T blocks the booster until T + 2 days.
            if(timeDelta_starterPack < starterPack_activeDuration.Add(boosterPack_delayAfterStarterPack)) {
                return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
            }

            // Offer is accessible on second game runtime, at level 5+
            if(gameIndex >= 2 && curPlayerXpLevel >= 5) {
                // From here the booster follows the same two-activation pattern as the starter,
                // with its own keys and level 5 instead of 3.
                string activationDate_2_strUTC = GameServices.GetDB().GetString(boosterPack_activationDbKey1, string.Empty);
                if(activationDate_2_strUTC == string.Empty) {
                    if(canInitiateEvent) {
                        GameServices.GetDB().SetString(boosterPack_activationDbKey1, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture), true);
                        return new OfferStatus() { isActive = true, timeLeft = boosterPack_activeDuration, isNewActivation = true, isLastChance = false };
                    } else {
                        return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
                    }
                } else {
                    DateTime activationDate_2 = DateTime.Parse(activationDate_2_strUTC, CultureInfo.InvariantCulture);
                    TimeSpan timeDelta = DateTime.UtcNow.Subtract(activationDate_2);
                    if(timeDelta < boosterPack_activeDuration) {
                        return new OfferStatus() { isActive = true, timeLeft = boosterPack_activeDuration.Subtract(timeDelta), isNewActivation = false, isLastChance = false };

                    } else if(timeDelta < boosterPack_activationsMinDelta) {
                        return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };

                    } else {
                        // Check second activation status
                        string activationDate_3_strUTC = GameServices.GetDB().GetString(boosterPack_activationDbKey2, string.Empty);
                        if(activationDate_3_strUTC == string.Empty) {
                            if(canInitiateEvent) {
                                GameServices.GetDB().SetString(boosterPack_activationDbKey2, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture), true);
                                return new OfferStatus() { isActive = true, timeLeft = boosterPack_activeDuration, isNewActivation = true, isLastChance = true };
                            } else {
                                return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
                            }

                        } else {
                            DateTime activationDate_3 = DateTime.Parse(activationDate_3_strUTC, CultureInfo.InvariantCulture);
                            TimeSpan timeDelta_3 = DateTime.UtcNow.Subtract(activationDate_3);
                            if(timeDelta_3 < boosterPack_activeDuration) {
                                return new OfferStatus() { isActive = true, timeLeft = boosterPack_activeDuration.Subtract(timeDelta_3), isNewActivation = false, isLastChance = true };
                            }else {
                                return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
                            }
                        }
                    }
                }
            }
        }

        // Default return
        return new OfferStatus() { isActive = false, timeLeft = TimeSpan.Zero, isNewActivation = false, isLastChance = false };
    }

    public void ResetOfferStatus(string offerName) {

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
}
