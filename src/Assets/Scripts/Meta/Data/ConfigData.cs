using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class ConfigData
    {
        public Dictionary<string, CropConfigData> crops;
        public UnidentifiedCropConfigData unidentifiedCrop;
        public Dictionary<string, BuildingConfigData> buildings;
        public GridConfigData grid;
        public OrdersConfigData orders;
        public Dictionary<string, ProductConfigData> products;
        public Dictionary<string, DecorationConfigData> decoration;
        public Dictionary<string, AnimalConfigData> animals;
        public DailyChallengeConfigData dailyChallenges;
        public AdsConfigData ads;
        public TutorialData[] tutorials;
    }

    public class EntityConfigComponent
    {
        public int[] purchaseCost;
    }

    // Arrays are per crop level (index level - 1).
    public class CropConfigData : EntityConfigComponent
    {
        public string id;
        public int maxLevel;
        public int[] stockLevel;
        public int[] capacity;
        public int[] yield;
        public int[] yieldInterval;
        public int[] sellReward;
        public string[] plantNames;
    }

    public class UnidentifiedCropConfigData
    {
        public int maxLevel;
        public string plantNameWhileIdentifying;
        public string[] plantNames;
    }

    public struct BuildingConfigData
    {
        public string id;
        public int unlockLevel;
        public int purchaseCost;
        public int constructionTime;
        public int maxLevel;
        public int[] sellPrice;
        public string[] names;
        // [building level - 1, recipe]
        public RecipeData[,] recipes;
    }

    // requiredTime is the seconds of one output unit.
    public class RecipeData
    {
        public string id;
        public string[] inputId;
        public int[] inputAmount;
        public string[] outputId;
        public int[] outputAmount;
        public int requiredTime;
    }

    // Arrays are per animal level (index level - 1).
    public struct AnimalConfigData
    {
        public string id;
        public string name;
        public string description;
        public int unlockLevel;
        public int purchaseCost;
        public int constructionTime;
        public int maxLevel;
        public string animalFeed;
        public int[] feedCost;
        public string productId;
        public int[] productInterval;
        public int[] activeInterval;
        public int[] capacity;
        public int[] sellReward;
        public string[] penNames;
    }

    public class DecorationConfigData
    {
        public string name;
        public string description;
        public int unlockLevel;
        public int purchaseCost;
        public int sellPrice;
        public IntVector2 gridSize;
    }

    // type: "basic" (a crop), "recipe" (made in a building) or "animal" (made by an animal).
    public class ProductConfigData
    {
        public string name;
        public string type;
        public float rewardGold;
        public float capacityModifier;
        public float includeChance;
        public int unlockForOrdersAtOrderNumber;
        public float periodCoefficient;
        public float amplitudeCoefficient;
    }

    public class GridConfigData
    {
        public IntVector2 gridSize;
        public Vector2 tileSize;
        public Vector2 spacing;
        public Vector2 gridCenter;
        // tile price by ring: [0] up to 2 cells from the centre, then one more a ring
        public int[] tierPrices;
    }

    // rewardXp by player level - 1, xpForNextLevel by player level.
    public class OrdersConfigData
    {
        public List<string> stories;
        public int everyNthOrderWeighted;
        public int everyNthOrderFailsafe;
        public float expoA;
        public float expoB;
        public float expoM;
        public float logA;
        public float logB;
        public float linM;
        public float linB;
        public float[] rewardXp;
        // by the number of active orders
        public List<int> cooldowns;
        public float[] xpForNextLevel;
    }

    // Rows of levelWeights and amountChances are by player level - 1; xpRewards by order count - 1.
    public class DailyChallengeConfigData
    {
        public int dailyChallengesStartLevel;
        public int[] cropWeights;
        public int[][] levelWeights;
        public float[][] amountChances;
        public Dictionary<string, float> rewardSaleModifier;
        public int[] xpRewards;
    }

    // Nothing in the game reads a value of Data/<folder>/ads.
    public class AdsConfigData
    {
    }
}
