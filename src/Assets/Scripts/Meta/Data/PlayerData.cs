using System.Collections.Generic;
using BrataRen.Framework.Model;

namespace BrataRen.Farmest
{
    /// <summary>
    /// The player's progress: level and xp, gold, per-id records, orders, saved tutorial flags,
    /// metrics, the daily challenge, and harvest and seed boost state.
    /// </summary>
    public class PlayerData
    {
        public int xpLevel;
        public ulong xpAfterCurrentLevel;
        public int softCurrency;

        public Dictionary<string, CropPlayerData> crops;
        public Dictionary<string, ProductData> products;
        public Dictionary<string, AnimalPlayerData> animals;
        public OrdersData orders;
        /// <summary>
        /// Tutorial completion keyed by tutorial id. ConfigUtils.InitTutorialData copies each entry
        /// onto the matching tutorial's isCompleted.
        /// </summary>
        public Dictionary<string, bool> tutorialData;
        public InnerMetrics metrics;
        public DailyChallenge dailyChallenge;

        // seconds left of the timed boosts; negative = permanent
        public float harvestAccelerateTimer;
        public float seedBoostTimer;
        public bool hasPermanentHarvestBoost;
        public bool hasPermanentSeedBoost;
        /// <summary>
        /// Both start at 1 rather than the zero default, so using them as factors leaves values
        /// unchanged.
        /// </summary>
        public int permanentHarvestMultiplier = 1;
        public float permanentTimeBoost = 1f;
    }

    public class CropPlayerData
    {
        public int discoveredLevel;
    }

    public class AnimalPlayerData
    {
    }

    public class ProductData
    {
        public string id;
        public int amount;
    }
}
