/*
 * Builds and sends the game's analytics events through the GA configuration and the analytics
 * service from GameServices. InitializeConstantEvents registers per-key functions on GA.config
 * that supply shared fields such as fps, gold and board capacity. Each Send method builds a
 * string-to-string dictionary for one event name and passes it to TrackEvent; SendHarvestEvent
 * does so only when plants were counted. The values are read from live state in PlayerUtils,
 * WorldUtils, SessionUtils and ConfigUtils, so those must be loaded before the matching call. The
 * private helpers turn world contents into derived numbers: a board fill ratio and level-weighted
 * building and animal pen counts.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.GGAnalytics.SDK;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class AnalyticsUtils
    {
        /// <summary>
        /// Each field is registered as a function rather than a fixed string, so its value is read
        /// from game state whenever GA.config invokes it, not once at registration.
        /// </summary>
        public static void InitializeConstantEvents()
        {
			// Frames per second from the last frame time: a deltaTime of 0.02 seconds gives "50".
			GA.config.AddToPayload("fps", () => { return (1.0f/Time.deltaTime).ToString();});
			GA.config.AddToPayload("gold", () => { return PlayerUtils.game.player.softCurrency.ToString();});
			GA.config.AddToPayload("xp_level", () => { return PlayerUtils.game.player.xpLevel.ToString();});
			GA.config.AddToPayload("xp", () => { return PlayerUtils.game.player.xpAfterCurrentLevel.ToString();});
			// getCapacityRatio returns "0" while no world is loaded, so this field is safe to
			// evaluate before the world exists.
			GA.config.AddToPayload("capacity", getCapacityRatio);
			// Current UTC time as Unix milliseconds, so the value does not depend on the device
			// time zone.
			GA.config.AddToPayload("ms_timestamp", () => { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();});
            GA.config.AddToPayload("board_size", () => { return SessionUtils.GetBoardSize().ToString(); });

            //AB test
            if (!GameServices.GetDB().GetString("data_ab", string.Empty).Equals(string.Empty)
                && !GA.config.PayloadAdditions.ContainsKey("test_key"))
            {
                // These two keys are added only when a non-empty "data_ab" value is stored and
                // "test_key" is not yet registered, so a repeated initialization does not add them
                // twice. The A/B key and variant are read from storage each time the functions
                // run.
                GA.config.AddToPayload("test_key", () => { return GameServices.GetDB().GetString("abtestkey", string.Empty); });
                GA.config.AddToPayload("variant_key", () => { return GameServices.GetDB().GetString("abtestvariantkey", string.Empty); });
            }
            
        }

        public static void SendUIEvent(string type, string screen)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
			{
				{"type", type},
				{"screen", screen},
            };
            GameServices.GetAnalytics().TrackEvent("ui", payload);
        }

        /// <summary>
        /// Records the current number of active orders and the next order cooldown as reported by
        /// the order service.
        /// </summary>
        public static void SendStartEvent(string type)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"type", type},
                {"active_orders",PlayerUtils.game.player.orders.activeOrders.Count.ToString()},
				{"next_order_cd", GameServices.GetOrders().getNextOrderCooldownForAnalytics().ToString()}
			};
            GameServices.GetAnalytics().TrackEvent("start", payload);
        }

        /// <summary>
        /// Summarizes the session: totals from SessionUtils.sessionData, one cpm value per listed
        /// plant type, level-weighted building and pen counts, and the inventory amount of every
        /// configured product.
        /// </summary>
        public static void SendEndEvent(string type)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"type",type},
                {"duration",SessionUtils.sessionData.duration.ToString()},
                {"orders_completed",SessionUtils.sessionData.ordersCompleted.ToString()},
                {"merge_count",SessionUtils.sessionData.mergeCount.ToString()},
                {"gold_spent",SessionUtils.sessionData.goldSpent.ToString()},
                {"gold_earned",SessionUtils.sessionData.goldEarned.ToString()},
                {"xp_earned",SessionUtils.sessionData.xpEarned.ToString()},
				{"active_orders",PlayerUtils.game.player.orders.activeOrders.Count.ToString()},
                {"next_order_cd", GameServices.GetOrders().getNextOrderCooldownForAnalytics().ToString()},
                {"cpm_tomato", SessionUtils.GetCpmForPlantType("tomato").ToString()},
                {"cpm_wheat", SessionUtils.GetCpmForPlantType("wheat").ToString()},
                {"cpm_eggplant", SessionUtils.GetCpmForPlantType("eggplant").ToString()},
                {"cpm_cucumber", SessionUtils.GetCpmForPlantType("cucumber").ToString()},
                {"cpm_pepper", SessionUtils.GetCpmForPlantType("pepper").ToString()},
				{"cpm_pumpkin", SessionUtils.GetCpmForPlantType("pumpkin").ToString()},
                {"cpm_grape", SessionUtils.GetCpmForPlantType("grape").ToString()},
                {"cpm_carrot", SessionUtils.GetCpmForPlantType("carrot").ToString()},
                {"cpm_blueberry", SessionUtils.GetCpmForPlantType("blueberry").ToString()},
                {"cpm_cabbage", SessionUtils.GetCpmForPlantType("cabbage").ToString()},
                {"cpm_corn", SessionUtils.GetCpmForPlantType("corn").ToString()},
                {"cpm_potato", SessionUtils.GetCpmForPlantType("potato").ToString()},
                {"cpm_strawberry", SessionUtils.GetCpmForPlantType("strawberry").ToString()},
                {"cpm_watermelon", SessionUtils.GetCpmForPlantType("watermelon").ToString()},
                {"tiles_bought",SessionUtils.sessionData.tilesBought.ToString()},
                {"leaves_dropped",SessionUtils.sessionData.leavesDropped.ToString()},
                {"leaves_caught",SessionUtils.sessionData.leavesCaught.ToString()},
                {"l1_leaves_merged",SessionUtils.sessionData.l1LeavesMerged.ToString()},
                {"l2_leaves_merged",SessionUtils.sessionData.l2LeavesMerged.ToString()}
            };

            // These values are level-weighted sums, not plain counts; see getNumberOfBuildings.
            payload.Add("bakery", getNumberOfBuildings("bakery").ToString());
            payload.Add("juicery", getNumberOfBuildings("juicery").ToString());

            payload.Add("cow", getNumberOfAnimalPens("cow").ToString());
            payload.Add("chicken", getNumberOfAnimalPens("chicken").ToString());

            // Adds one "inv_" key per product in the loaded config, so the key set grows with the
            // product list. None of the fixed keys start with "inv_", so these entries cannot
            // collide with them.
            Dictionary<string, ProductConfigData> products = ConfigUtils.config.products;
            foreach (KeyValuePair<string, ProductConfigData> product in products)
            {
                payload.Add("inv_" + product.Key, ProductUtils.GetNumberOfProduct(product.Key).ToString());
            }

            GameServices.GetAnalytics().TrackEvent("endgame", payload);
        }

        /// <summary>
        /// Each requirement key becomes its own payload key holding the required amount.
        /// </summary>
        public static void SendNewOrderEvent(int orderId, int rewardGold, int rewardXp, Dictionary<string, int>requirementAmounts)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
				{"order_id",orderId.ToString()},
                {"gold_reward",rewardGold.ToString()
                },
                {"xp_reward",rewardXp.ToString()
                }
			};

            // Dictionary.Add throws ArgumentException if a requirement key equals "order_id",
            // "gold_reward" or "xp_reward".
            foreach (KeyValuePair<string, int> kvp in requirementAmounts)
            {
                payload.Add(kvp.Key, kvp.Value.ToString());
            }

            GameServices.GetAnalytics().TrackEvent("new_order", payload);
        }

		/// <summary>
		/// Same payload layout as SendNewOrderEvent, sent under the "order_complete" event name.
		/// </summary>
		public static void SendOrderCompleteEvent(int orderId, int rewardGold, int rewardXp, Dictionary<string, int>requirementAmounts)
		{
			Dictionary<string, string> payload = new Dictionary<string, string>
			{
				{"order_id",orderId.ToString()},
				{"gold_reward",rewardGold.ToString()
				},
				{"xp_reward",rewardXp.ToString()
				}
			};

			foreach (KeyValuePair<string, int> kvp in requirementAmounts)
			{
				payload.Add(kvp.Key, kvp.Value.ToString());
			}

			GameServices.GetAnalytics().TrackEvent("order_complete", payload);
		}

		public static void SendDiscoverEvent(string itemId, int itemLevel)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"item_fid",itemId},
                {"item_level",itemLevel.ToString()},
            };
            GameServices.GetAnalytics().TrackEvent("discover", payload);
        }

        public static void SendSellEvent(string itemId, int itemLevel, int currencyAmount)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"item_fid",itemId},
                {"item_level",itemLevel.ToString()},
                {"amount",currencyAmount.ToString()},
            };
            GameServices.GetAnalytics().TrackEvent("sell", payload);
        }

        public static void SendEconSpendEvent(string type, string itemId, int itemLevel, int amount)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"type",type},
                {"item_fid",itemId},
                {"item_level",itemLevel.ToString()},
                {"amount",amount.ToString()}
            };
            GameServices.GetAnalytics().TrackEvent("econ_spend", payload);
        }

        /// <summary>
        /// Overload for spends with no item. "item_fid" and "item_level" are still present with
        /// null values, so the event keeps the same key set as the four-argument overload.
        /// </summary>
        public static void SendEconSpendEvent(string type, int amount)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"type", type},
                {"item_fid", null},
                {"item_level", null},
                {"amount", amount.ToString()}
            };
            GameServices.GetAnalytics().TrackEvent("econ_spend", payload);
        }

        public static void SendEconEarnEvent(string type, string itemId, int itemLevel, int amount)
        {
            // A sale that earned nothing is reported with type "destroy" instead of "sell".
            if (type.Equals("sell") && amount == 0)
            {
                type = "destroy";
            }
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"type",type},
                {"amount",amount.ToString()},
            };
            // Order rewards omit item_fid and item_level. This check runs after the rename above,
            // so "destroy" events still include them.
            if(type != "order_complete"){
                payload.Add("item_fid",itemId);
                payload.Add("item_level",itemLevel.ToString());
            }
            GameServices.GetAnalytics().TrackEvent("econ_earn", payload);
        }

        public static void SendAccelerateEvent(string itemId, int itemLevel, int currencyAmount, float ripeness)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"item_fid",itemId},
                {"item_level",itemLevel.ToString()},
                {"amount",currencyAmount.ToString()},
                {"ripeness",ripeness.ToString()}
            };
            GameServices.GetAnalytics().TrackEvent("accelerate", payload);
        }

        /// <summary>
        /// Sends the counts accumulated in SessionUtils.harvestData as one "harvest" event.
        /// </summary>
        public static void SendHarvestEvent()
        {
            // Nothing is sent when no plants were counted, which also keeps the ripeness average
            // below from dividing by zero.
            if (SessionUtils.harvestData.plantCount == 0)
            {
                return;
            }
            // "ripeness" is the summed ripeness divided by plantCount, which gives the average per
            // harvested plant.
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"tomato",SessionUtils.harvestData.tomatoAmount.ToString()},
                {"wheat",SessionUtils.harvestData.wheatAmount.ToString()},
                {"eggplant",SessionUtils.harvestData.eggplantAmount.ToString()},
                {"cucumber",SessionUtils.harvestData.cucumberAmount.ToString()},
                {"pepper",SessionUtils.harvestData.pepperAmount.ToString()},
                {"pumpkin",SessionUtils.harvestData.pumpkinAmount.ToString()},
                {"grape",SessionUtils.harvestData.grapeAmount.ToString()},
                {"carrot",SessionUtils.harvestData.carrotAmount.ToString()},
                {"blueberry",SessionUtils.harvestData.blueberryAmount.ToString()},
                {"cabbage",SessionUtils.harvestData.cabbageAmount.ToString()},
                {"corn",SessionUtils.harvestData.cornAmount.ToString()},
                {"potato",SessionUtils.harvestData.potatoAmount.ToString()},
                {"strawberry",SessionUtils.harvestData.strawberryAmount.ToString()},
                {"watermelon",SessionUtils.harvestData.watermelonAmount.ToString()},
                {"ripeness",(SessionUtils.harvestData.ripeness/SessionUtils.harvestData.plantCount).ToString()}
            };
            GameServices.GetAnalytics().TrackEvent("harvest", payload);
        }

        public static void SendCraftEvent(string type, int craftedAmount, string ingredient, int ingredientAmount)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"type", type},
                {"crafted_amount", craftedAmount.ToString()},
                {"ingredient", ingredient},
                {"ingredient_amount", ingredientAmount.ToString()}
            };
            GameServices.GetAnalytics().TrackEvent("craft", payload);
        }

        public static void SendTutorialEvent(int tutorialStep, string id, string type)
        {
            // The type is suffixed, so "merge" becomes "merge_tutorial".
            Dictionary<string,string> payload = new Dictionary<string, string>()
            {
                {"step",tutorialStep.ToString()},
                {"id",id },
                {"type",type + "_tutorial" }
            };
            GameServices.GetAnalytics().TrackEvent("tutorial_funnel", payload);
        }

        public static void SendOfferEvent(string type,string state,int timeleft,string offerName)
        {
            Dictionary<string, string> payload = new Dictionary<string, string>()
            {
                {"type",type },
                {"state",state },
                {"timeleft",timeleft.ToString() },
                {"name",offerName },
            };
            GameServices.GetAnalytics().TrackEvent("offers", payload);
        }

        public static void SendDailyChallengeEvent(string type, DailyChallenge dc)
        {
            // amount is the challenge's coin reward, and cooldown is the remaining time in
            // seconds.
            Dictionary<string, string> payload = new Dictionary<string, string>()
            {
                {"type",type },
                {"amount",DailyChallengeUtils.GetCoinReward(dc).ToString() },
                {"cooldown", dc.GetRemainingTime().TotalSeconds.ToString()}
            };

            // Order entries are numbered from 1. A challenge with two orders adds plant_1,
            // plant_1_level, plant_2 and plant_2_level.
            int plantTypeEntryIndex = 1;
            foreach (DailyChallengeOrder challengeOrder in dc.orders)
            {
                payload.Add("plant_" + plantTypeEntryIndex, challengeOrder.type);
                payload.Add("plant_" + plantTypeEntryIndex + "_level", challengeOrder.level.ToString());
                ++plantTypeEntryIndex;
                
            }

            GameServices.GetAnalytics().TrackEvent("daily_challenges", payload);
        }

        /// <summary>
        /// Returns board occupancy as a ratio string. Crops count one cell each, buildings and
        /// animals four each, and decorations the area of their configured grid size. For example,
        /// 10 crops, 2 buildings (8), 1 animal (4) and one 2x3 decoration (6) make 28; on a board
        /// size of 56 the result is "0.5".
        /// </summary>
        private static string getCapacityRatio()
        {
            if (WorldUtils.game.world == null)
            {
                return "0";
            }

            int cropAmount = WorldUtils.game.world.crops.Count;
            int buildingAmount = WorldUtils.game.world.buildings.Count*4;
            int animalAmount = WorldUtils.game.world.animals.Count * 4;

			//Calculate decorations
			float decorationAmount = 0.0f;
			List<DecorationGridData> decorations = WorldUtils.game.world.decorations;
            Dictionary<string,DecorationConfigData> decorationConfigs = ConfigUtils.config.decoration;
			foreach (DecorationGridData decoration in decorations){
				// Indexing throws KeyNotFoundException if a placed decoration's id has no entry in
				// the decoration config.
				IntVector2 size = decorationConfigs[decoration.id].gridSize;
				decorationAmount+=(size.x * size.y);
			}

            // decorationAmount is a float, so the sum and the division are done in floating point
            // and the fraction is kept.
            return ((cropAmount + buildingAmount + decorationAmount+animalAmount)/SessionUtils.GetBoardSize()).ToString();
        }

        /// <summary>
        /// Sums buildings with the given id weighted by level: each adds 2^(level-1), so levels 1,
        /// 2 and 3 count as 1, 2 and 4. One level-3 and one level-1 building give 5. Returns 0 when
        /// no world is loaded.
        /// </summary>
        private static int getNumberOfBuildings(string id)
        {
            int amount = 0;
            if (WorldUtils.game.world == null)
            {
                return amount;
            }
            List<BuildingGridData> buildings = WorldUtils.game.world.buildings;
            foreach (BuildingGridData building in buildings)
            {
                if (building.id.Equals(id))
                {
                    // Mathf.Pow works in float, and the cast truncates the result back to int.
                    amount += (int)Mathf.Pow(2, building.level - 1);
                }
            }
            return amount;
        }

        /// <summary>
        /// Applies the same level weighting as getNumberOfBuildings to animal pens with the given
        /// id.
        /// </summary>
        private static int getNumberOfAnimalPens(string id)
        {
            int amount = 0;
            if (WorldUtils.game.world == null)
            {
                return amount;
            }
            List<AnimalGridData> animals = WorldUtils.game.world.animals;
            foreach (AnimalGridData animal in animals)
            {
                if (animal.id.Equals(id))
                {
                    amount += (int)Mathf.Pow(2, animal.level - 1);
                }
            }
            return amount;
        }
    }
}
