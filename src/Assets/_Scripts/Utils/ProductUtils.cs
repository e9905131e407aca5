/*
 * Tracks the player's product inventory, a dictionary of ProductData keyed by id in GameData, and
 * answers recipe questions from the building config. Additions are scaled by the current harvest
 * multiplier. Both adding and removing refresh the storage UI and raise OnProductUpdated. Recipe
 * and building lookups scan every building's two-dimensional recipe table for a matching first
 * output.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Context;
using Entitas;

namespace BrataRen.Farmest
{
    public static class ProductUtils
    {
        public delegate void ProductUpdateAction();
        /// <summary>
        /// Raised after each inventory change and checked for null before invoking, since it may
        /// have no subscribers.
        /// </summary>
        public static event ProductUpdateAction OnProductUpdated;

        private static GameData game { get { return Context.GetInstance().GetData("game_context", "game_data") as GameData; } }

        /// <summary>
        /// Pairs inputId and inputAmount by index and fails on the first input the player holds too
        /// little of; a recipe with no inputs can always be produced.
        /// </summary>
        public static bool CanProduce(RecipeData recipe)
        {
            for (int i = 0; i < recipe.inputAmount.Length; i++)
            {
                string inputId = recipe.inputId[i];
                int inputAmount = recipe.inputAmount[i];
                if (GetNumberOfProduct(inputId) < inputAmount)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The permanent multiplier, doubled while a harvest-accelerate component exists: a
        /// permanent value of 2 with accelerate active gives 4.
        /// </summary>
        public static int CurrentHarvestMultiplier()
        {
            int harvestMultiplier = 1;

            harvestMultiplier *= game.player.permanentHarvestMultiplier;

            if (Pools.sharedInstance.game.hasHarvestAccelerate)
            {
                harvestMultiplier *= 2;
            }

            return harvestMultiplier;
        }

        public static void AddRemoveProduct(string itemID, int productAmount)
        {
            // Only positive amounts are scaled, so a negative amount subtracts exactly; with a
            // multiplier of 4, adding 3 stores 12.
            if (productAmount > 0)
            {
                productAmount *= CurrentHarvestMultiplier();
            }

            if (game.player.products.ContainsKey(itemID))
            {
                game.player.products[itemID].amount += productAmount;
            }
            else
            {
                // A new entry is created even for a negative amount, and unlike in RemoveProduct,
                // entries are kept when they reach zero or below.
                ProductData product = new ProductData();
                product.id = itemID;
                product.amount = productAmount;
                game.player.products.Add(itemID, product);
            }
            UiUtils.UpdateStorage();
            UiUtils.Order.UpdateOrders(0, null);

            if (OnProductUpdated != null)
            {
                OnProductUpdated();
            }
        }

        public static void RemoveProduct(string itemID, int productAmount)
        {
            if (game.player.products.ContainsKey(itemID))
            {
                game.player.products[itemID].amount -= productAmount;
                // Entries at or below zero are dropped, so GetNumberOfProduct reports 0 for them.
                // An unknown id changes nothing but still refreshes the UI and raises the event.
                if (game.player.products[itemID].amount <= 0)
                {
                    game.player.products.Remove(itemID);
                }
            }
            UiUtils.UpdateStorage();

            if (OnProductUpdated != null)
            {
                OnProductUpdated();
            }
        }

        public static int GetNumberOfProduct(string itemID)
        {
            if (game.player.products.ContainsKey(itemID))
            {
                return game.player.products[itemID].amount;
            }
            return 0;
        }

        public static ProductConfigData GetProductConfig(string productID)
        {
            return ConfigUtils.config.products[productID];
        }

        /// <summary>
        /// Returns the first recipe whose first output equals productID, searching buildings in
        /// dictionary order and each table x then y, or null if there is none.
        /// </summary>
        public static RecipeData GetProductRecipe(string productID)
        {
            foreach (var pair in ConfigUtils.config.buildings)
            {
                var recipes = pair.Value.recipes;
                int recipesX = recipes.GetLength(0);
                int recipesY = recipes.GetLength(1);

                for (int x = 0; x < recipesX; x++)
                {
                    for (int y = 0; y < recipesY; y++)
                    {
                        RecipeData recipe = recipes[x, y];
                        if (recipe.outputId[0] == productID)
                        {
                            return recipe;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetProductRecipe, but returns the building that owns the matching recipe.
        /// </summary>
        public static BuildingConfigData? GetProductBuildingConfig(string productID)
        {
            foreach (var pair in ConfigUtils.config.buildings)
            {
                var recipes = pair.Value.recipes;
                int recipesX = recipes.GetLength(0);
                int recipesY = recipes.GetLength(1);

                for (int x = 0; x < recipesX; x++)
                {
                    for (int y = 0; y < recipesY; y++)
                    {
                        RecipeData recipe = recipes[x, y];
                        if (recipe.outputId[0] == productID)
                        {
                            return pair.Value;
                        }
                    }
                }
            }
            return null;
        }

    }
}
