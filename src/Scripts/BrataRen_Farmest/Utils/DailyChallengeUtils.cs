/*
 * Builds daily challenges from the config and computes their rewards. CreateDailyChallenge draws
 * how many orders to make. For each order it draws a crop type and a level by weighted random
 * choice keyed to the player's XP level, redrawing until the type differs from earlier orders. The
 * challenge starts today and ends tomorrow in local time. Rewards are coins from each order's crop
 * price, plus an XP amount picked by order count.
 */
using BrataRen.Farmest;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services;

using System;
using System.Collections.Generic;

using Entitas;

using UnityEngine;

namespace BrataRen.Farmest {
    public class DailyChallengeUtils {
        private static GameData game { 
            get { return (GameData)Context.GetInstance().GetData("game_context", "game_data"); }
        }

        public static DailyChallenge CreateDailyChallenge() {
            DailyChallenge data = new DailyChallenge();

            data.startDate = DateTime.Today;
            data.endDate = DateTime.Today.AddDays(1);
            data.isCompleted = false;

            int amountOfOrders = GetAmountOfOrders();
            data.orders = new List<DailyChallengeOrder>();
            for(int i = 0; i < amountOfOrders; i ++) {
                DailyChallengeOrder newOrder = new DailyChallengeOrder();
                do {
                    newOrder.type = GetOrderCropId();
                    newOrder.level = GetOrderCropLevel();
                }
                while(IsOrderValid(data.orders, newOrder) == false);

                data.orders.Add(newOrder);
            }

            return data;
        }

        private static bool IsOrderValid(List<DailyChallengeOrder> orders, DailyChallengeOrder newOrder) {
            foreach(DailyChallengeOrder order in orders) {
                if(order.type.Equals(newOrder.type))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the first min(xpLevel, cropWeights.Length) crops in the config's key order, paired
        /// with that many weights from the end of cropWeights. Example: weights {5, 3, 2} at level
        /// 2 pair crop 0 with 3 and crop 1 with 2. The int Range(0, 5) gives 0 to 4, so 0 to 2 pick
        /// crop 0 and 3 to 4 pick crop 1. With no candidates the sum is zero and "tomato" is
        /// returned.
        /// </summary>
        private static string GetOrderCropId() {
            int[] cropWeights = ConfigUtils.config.dailyChallenges.cropWeights;
            List<string> orderCrops = new List<string>(ConfigUtils.config.crops.Keys);
            int randomLvl = Mathf.Clamp(game.player.xpLevel, 0, cropWeights.Length);
            Dictionary<string, int> possibilities = new Dictionary<string, int>();
            for(int i = 0; i < randomLvl; i ++) {
                possibilities.Add(orderCrops[i], cropWeights[(cropWeights.Length - randomLvl) + i]);
            }

            int possibilitySum = 0;
            foreach(KeyValuePair<string, int> kvp in possibilities) {
                possibilitySum += kvp.Value;
            }
            float possibility = UnityEngine.Random.Range(0, possibilitySum);
            float currentLimit = 0;
            foreach(KeyValuePair<string, int> kvp in possibilities) {
                currentLimit += kvp.Value;
                if(possibility < currentLimit) {
                    return kvp.Key;
                }
            }

            return "tomato";
        }

        private static int GetOrderCropLevel() {
            int[][] loWeights = ConfigUtils.config.dailyChallenges.levelWeights;
            int randomLvl = game.player.xpLevel;
            // Level 1 uses row 0 and levels beyond the table use the last row; bucket i of the row
            // yields crop level i + 2, and the fallback is level 1.
            randomLvl = Mathf.Clamp(randomLvl, 0, loWeights.Length) - 1;
            int[] weights = loWeights[randomLvl];

            var weightSum = 0;
            for (var i = 0; i < weights.Length; i++) {
                weightSum += weights[i];
            }

            float pick = UnityEngine.Random.Range(0, weightSum);
            float currentLimit = 0;
            for(int i = 0; i < weights.Length; i ++) {
                currentLimit += weights[i];
                if(pick < currentLimit)
                    return i + 2; // First crop level
            }

            return 1;
        }

        private static int GetAmountOfOrders() {
            float[][] chancesArray = ConfigUtils.config.dailyChallenges.amountChances;
            float randomByOne = UnityEngine.Random.Range(0f, 1f);
            int randomLvl = game.player.xpLevel;
            // Chances are summed cumulatively: with {0.5, 0.3, 0.2}, a roll of 0.6 passes 0.5 and
            // falls under 0.8, giving 2 orders; a roll not under the total gives 1.
            randomLvl = Mathf.Clamp(randomLvl, 0, chancesArray.Length) - 1;
            float[] chances = chancesArray[randomLvl];

            float currentLimit = 0;
            for(int i = 0; i < chances.Length; i ++) {
                currentLimit += chances[i];
                if(randomByOne < currentLimit)
                    return i + 1;
            }

            return 1;
        }

        public static int GetCoinReward(DailyChallenge dc) {
            // Get value based on n and reward multiplier
            int coinsGot = 0;
            foreach(DailyChallengeOrder order in dc.orders) {
                EntityConfigComponent cropConfig = CropUtils.GetCropConfig(order.type);
                int originalCropPrice = cropConfig.purchaseCost[0];
                float offlineSaleModifier = ConfigUtils.config.dailyChallenges.rewardSaleModifier[order.type];
                // Each level doubles the value: level 3, base cost 10 and modifier 0.5 give 4 * 10
                // * 0.5 = 20 coins, truncated to int.
                coinsGot += (int)(Mathf.Pow(2, order.level - 1) * originalCropPrice * offlineSaleModifier);
            }

            return coinsGot;
        }

        public static int GetXPReward(DailyChallenge dc) {
            // xpRewards is indexed by order count minus one, so a single order reads entry 0.
            return ConfigUtils.config.dailyChallenges.xpRewards[(dc.orders.Count - 1)];
        }
    }
}
