using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Farmest
{
    // Every config read from Data/<folder>/*.json (ConfigFactory.Create) plus the tutorials (ConfigUtils.InitTutorialData).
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

    // The item config as DailyChallengeUtils reads a crop config: its price per level.
    public class EntityConfigComponent
    {
        public int[] purchaseCost;
    }

    // Arrays are per crop level (index level - 1). Level 1 is a seed that grows into level 2 after yieldInterval[0].
    public class CropConfigData : EntityConfigComponent
    {
        public string id;
        public int maxLevel;
        // player level at which the seed is sold in the catalogue
        public int[] stockLevel;
        public int[] capacity;
        public int[] yield;
        // seconds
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

    // A struct: ProductUtils.GetProductBuildingConfig returns BuildingConfigData?.
    public struct BuildingConfigData
    {
        public string id;
        public int unlockLevel;
        public int purchaseCost;
        // seconds
        public int constructionTime;
        public int maxLevel;
        public int[] sellPrice;
        public string[] names;
        // [building level - 1, recipe]
        public RecipeData[,] recipes;
    }

    // One batch: inputAmount of inputId make outputAmount of outputId, requiredTime seconds a unit.
    public class RecipeData
    {
        public string id;
        public string[] inputId;
        public int[] inputAmount;
        public string[] outputId;
        public int[] outputAmount;
        public int requiredTime;
    }

    // A struct: AnimalUtils.GetProductAnimalConfig returns AnimalConfigData?. Arrays are per animal level.
    public struct AnimalConfigData
    {
        public string id;
        public string name;
        public string description;
        public int unlockLevel;
        public int purchaseCost;
        // seconds
        public int constructionTime;
        public int maxLevel;
        // the crop product eaten (feedCost of it a feeding) and the product made
        public string animalFeed;
        public int[] feedCost;
        public string productId;
        // seconds between two products, seconds a feeding lasts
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

    // OrderBalance curves and OrderProvider rules; rewardXp by player level - 1, xpForNextLevel by player level.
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
        // seconds until the next order, by the number of active orders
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

    // Data/<folder>/ads: nothing in the game reads a value of it.
    public class AdsConfigData
    {
    }
}
