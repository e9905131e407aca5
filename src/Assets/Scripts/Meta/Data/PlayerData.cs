using System.Collections.Generic;
using BrataRen.Framework.Model;

namespace BrataRen.Farmest
{
    // The player, saved as JSON under DB "player"; a new one is read from Data/player.
    public class PlayerData
    {
        public int xpLevel;
        public ulong xpAfterCurrentLevel;
        public int softCurrency;

        public Dictionary<string, CropPlayerData> crops;
        public Dictionary<string, ProductData> products;
        public Dictionary<string, AnimalPlayerData> animals;
        public OrdersData orders;
        // tutorial id -> completed (PlayerUtils.Save)
        public Dictionary<string, bool> tutorialData;
        public InnerMetrics metrics;
        public DailyChallenge dailyChallenge;

        // seconds left of the timed boosts; negative = permanent
        public float harvestAccelerateTimer;
        public float seedBoostTimer;
        public bool hasPermanentHarvestBoost;
        public bool hasPermanentSeedBoost;
        // multiplies every product gain (1, 2 or 4)
        public int permanentHarvestMultiplier = 1;
        // multiplies the time that passes for crops, buildings and animals
        public float permanentTimeBoost = 1f;
    }

    // What the player knows of a crop: the highest level merged or grown so far.
    public class CropPlayerData
    {
        public int discoveredLevel;
    }

    public class AnimalPlayerData
    {
    }

    // A product in storage.
    public class ProductData
    {
        public string id;
        public int amount;
    }
}
