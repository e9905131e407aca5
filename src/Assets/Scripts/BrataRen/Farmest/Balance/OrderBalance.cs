/*
 * Computes order balance values: how many of an item an order asks for, its gold and XP rewards,
 * and the wait before the next order. Item requirements come from a piecewise curve whose segments
 * are exponential, logarithmic and linear functions keyed by order-number ranges.
 * GetRequirementItemAmount picks the segment for the item's order number, adds up every earlier
 * segment at full length, evaluates the chosen segment on top, then scales by the product's
 * capacity modifier. Recipe and animal products instead derive their amount from their input's
 * requirement by recursing into GetRequirementItemAmount. All values are read from shared config
 * and player data at call time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class OrderBalance
{
    /// <summary>
    /// Shared signature of the curve segments: orderNum is the absolute order number, startIndex is
    /// the order number where the segment begins, and startValue is the total carried in from
    /// earlier segments.
    /// </summary>
    public delegate int RequirementCalculationFunc(
        string itemType,
        int orderNum, 
        int startIndex = 0, 
        int startValue = 0);
    
    /// <summary>
    /// Segment table: Item1 is the lowest order number that selects the segment, and Item2 is the
    /// order number where a full segment ends when it is summed for a later one. The requirement
    /// walk depends on enumeration following this listed order.
    /// </summary>
    private static Dictionary<Tuple<int, int>, RequirementCalculationFunc> _functionThresholds =
        new Dictionary<Tuple<int, int>, RequirementCalculationFunc>()
        {
            {new Tuple<int, int>(1, 20), GetRequirementExpo},
            {new Tuple<int, int>(21, 63), GetRequirementLog},
            {new Tuple<int, int>(64, 1000), GetRequirementLinear}
        };

    /// <summary>
    /// When the stored variant is early_game_progression, the table is replaced so the exponential
    /// segment covers only orders 1–10. This runs on every requirement calculation, and this class
    /// never restores the default table.
    /// </summary>
    private static void CheckAndApplyABTest()
    {
        if (GameServices.GetDB().GetString("abtestvariantkey", string.Empty) == "early_game_progression")
        {
            _functionThresholds = new Dictionary<Tuple<int, int>, RequirementCalculationFunc>()
            {
                { new Tuple<int, int>(1, 10), GetRequirementExpo },
                { new Tuple<int, int>(11, 63), GetRequirementLog },
                { new Tuple<int, int>(64, 1000), GetRequirementLinear }
            };
        }
        // ELSE: Keep default keys and values in the dict.
    }
    
    public static int GetRequirementItemAmount(string itemType)
    {
        CheckAndApplyABTest();
        if (BrataRen.Farmest.ConfigUtils.config.products[itemType].type == "basic")
        {
            // The order number is counted from the item's unlock: for example, lastGivenOrderId 40
            // with unlock at order 11 gives 30.
            int orderNum = BrataRen.Farmest.PlayerUtils.game.player.orders.lastGivenOrderId - BrataRen.Farmest.ConfigUtils.config.products[itemType].unlockForOrdersAtOrderNumber + 1;
            
            int result = 0;
            RequirementCalculationFunc requirementFunc = GetRequirementFuncForOrder(orderNum);
            int startIndex = 0;
            // Each segment before the chosen one adds its value at full length (Item2 - startIndex
            // orders, with startValue 0); the chosen segment is then evaluated from startIndex
            // with that sum as its start. For example, order 30 with the default table adds
            // Expo(20), sets startIndex to 20, then runs Log with trueOrderNum 10.
            foreach (var functionThreshold in _functionThresholds)
            {
                var func = functionThreshold.Value;
                // Delegate equality matches here because every entry is a static method, so
                // reaching the same method ends the walk.
                if (functionThreshold.Value != requirementFunc)
                {
                    var amount = functionThreshold.Key.Item2 - startIndex;
                    result += func(itemType, amount);
                    startIndex = functionThreshold.Key.Item2;
                }
                else
                {
                    result = func(itemType, orderNum, startIndex, result);
                    break;
                }
            }

            // The curve value is scaled by the product's capacityModifier and rounded to the
            // nearest int.
            result = Mathf.RoundToInt(result* BrataRen.Farmest.ConfigUtils.config.products[itemType].capacityModifier);
            
            Debug.Log($"[Orders] (sindex: {startIndex}) Final calculation for order #{orderNum}, of {itemType}: {result}.");
            
            return result;
        }
        else
        {
            return GetRequirementsForCraftComponent(itemType);
        }

    }

    /// <summary>
    /// Exponential segment: startValue + expoA + expoB^n - expoM, where n is the number of orders
    /// since startIndex, rounded to the nearest int. For example, n 3, B 2, A 5 and M 1 give 12.
    /// </summary>
    private static int GetRequirementExpo(
        string itemType,
        int orderNum, 
        int startIndex = 0, 
        int startValue = 0)
    {
        float result = 0;
        
        int trueOrderNum = orderNum - startIndex;

        float orderA = BrataRen.Farmest.ConfigUtils.config.orders.expoA;
        float orderB = BrataRen.Farmest.ConfigUtils.config.orders.expoB;
        float orderM = BrataRen.Farmest.ConfigUtils.config.orders.expoM;

        result = startValue + orderA + Mathf.Pow(orderB, trueOrderNum) - orderM;
        return Mathf.RoundToInt(result);
    }

    /// <summary>
    /// Per-product oscillation that only the linear segment adds. orderNum times periodCoefficient
    /// is used as degrees, so periodCoefficient 90 at order 1 gives sin 90° = 1, which is the full
    /// amplitude.
    /// </summary>
    private static float GetSupplementalSineWaveForOrder(int orderNum, string resourceType)
    {
        float periodCoefficient = BrataRen.Farmest.ConfigUtils.config.products[resourceType].periodCoefficient;
        float amplitudeCoefficient = BrataRen.Farmest.ConfigUtils.config.products[resourceType].amplitudeCoefficient;
        return Mathf.Sin(Mathf.Deg2Rad * orderNum * periodCoefficient) * amplitudeCoefficient;
    }

    /// <summary>
    /// Logarithmic segment: startValue + logA * ln(n) + logB, where n is the number of orders since
    /// startIndex. Mathf.Log with one argument is the natural log.
    /// </summary>
    private static int GetRequirementLog(
        string itemType,
        int orderNum, 
        int startIndex = 0, 
        int startValue = 0)
    {
        BrataRen.Farmest.OrdersConfigData orderCfg = BrataRen.Farmest.ConfigUtils.config.orders;
        int trueOrderNum = orderNum - startIndex;
        return Mathf.RoundToInt(startValue + (orderCfg.logA * Mathf.Log(trueOrderNum) + orderCfg.logB));
    }

    /// <summary>
    /// Linear segment: startValue + linM * n + linB, plus the sine term. The sine uses the absolute
    /// orderNum, not n.
    /// </summary>
    private static int GetRequirementLinear(
        string itemType, 
        int orderNum, 
        int startIndex = 0, 
        int startValue = 0)
    {
        float result = 0;
        
        int trueOrderNum = orderNum - startIndex;

        result = startValue + (BrataRen.Farmest.ConfigUtils.config.orders.linM * trueOrderNum + BrataRen.Farmest.ConfigUtils.config.orders.linB);
        return Mathf.RoundToInt(result + GetSupplementalSineWaveForOrder(orderNum, itemType));
    }

    /// <summary>
    /// Gold is the product's rewardGold times itemCount, rounded up. Under the
    /// early_game_progression variant and before order 25 it is multiplied by 2.5, so 3 × 5 × 2.5 =
    /// 37.5 gives 38.
    /// </summary>
    public static int GetRewardGold(string itemType, int itemCount)
    {
        //multiplier for early game for new users
        if (GameServices.GetDB().GetString("abtestvariantkey", string.Empty) == "early_game_progression" &&
            BrataRen.Farmest.PlayerUtils.game.player.orders.lastGivenOrderId < 25)
        {
            return Mathf.CeilToInt(BrataRen.Farmest.ConfigUtils.config.products[itemType].rewardGold * itemCount * 2.5f);
        }
        else
        {
            return Mathf.CeilToInt(BrataRen.Farmest.ConfigUtils.config.products[itemType].rewardGold * itemCount);
        }
    }

    /// <summary>
    /// XP comes from a per-level table indexed by xpLevel - 1, so level 1 reads entry 0. Levels
    /// past the end of the table reuse its last entry.
    /// </summary>
    public static ulong GetRewardXp()
    {
        var index = BrataRen.Farmest.PlayerUtils.game.player.xpLevel - 1;
        var xpValues = BrataRen.Farmest.ConfigUtils.config.orders.rewardXp;
        float xp;
        if (index >= xpValues.Length)
        {
            xp = xpValues[xpValues.Length - 1];
        }
        else
        {
            xp = xpValues[index];
        }
        return (ulong) Mathf.RoundToInt(xp);
    }

    /// <summary>
    /// Until lastGivenOrderId passes the eggplant unlock order, the fixed 10 seconds applies. After
    /// that the result is cooldowns[count] in seconds, clamped to the last entry: with three
    /// entries, count 5 uses cooldowns[2].
    /// </summary>
    public static TimeSpan GetCooldownForActiveOrdersCount(int count)
    {
        // If debug mode, return 10 seconds.
        var unlockForOrdersAtOrderNumber = BrataRen.Farmest.ConfigUtils.config.products["eggplant"].unlockForOrdersAtOrderNumber;
        if (BrataRen.Farmest.Main.DEBUG_MODE || BrataRen.Farmest.PlayerUtils.game.player.orders.lastGivenOrderId <= unlockForOrdersAtOrderNumber)
        {
            return TimeSpan.FromSeconds(10);
        }
        
        // Else return the cooldow based on the amount of orders.
        List<int> cooldowns = BrataRen.Farmest.ConfigUtils.config.orders.cooldowns;


        if (count >= cooldowns.Count)
        {
            return TimeSpan.FromSeconds(cooldowns[cooldowns.Count - 1]);
        }
        
        return TimeSpan.FromSeconds(cooldowns[count]);
    }

    /// <summary>
    /// Requirement for non-basic products, never below 1. Recipes take their first input's
    /// requirement divided by that input's amount per craft, using integer division so 7 / 3 gives
    /// 2. Animals take their feed's requirement divided by the first feed cost. Other types stay at
    /// 1.
    /// </summary>
    private static int GetRequirementsForCraftComponent(string itemType)
    {
        var result = 1;
        if (BrataRen.Farmest.ConfigUtils.config.products[itemType].type == "recipe") 
        {
            string input = BrataRen.Farmest.ProductUtils.GetProductRecipe(itemType).inputId[0];
            string output = BrataRen.Farmest.ProductUtils.GetProductRecipe(itemType).outputId[0];
            int amount = BrataRen.Farmest.ProductUtils.GetProductRecipe(itemType).inputAmount[0];
            int inputAmount = GetRequirementItemAmount(input);
            result = inputAmount / amount;
            // Side effect: a bread order while tutorial 5 is unfinished closes menus to the root,
            // fires the bread tutorial trigger and refreshes the shop's building list and tabs.
            if (output.Equals("bread") && !BrataRen.Farmest.ConfigUtils.config.tutorials[5].isCompleted)
            {
                BrataRen.Farmest.Main.GetInstance().menuManager.PopToRoot();
                BrataRen.Farmest.TutorialController.context.AddTrigger("received_first_order_for_bread");
                BrataRen.Farmest.UiUtils.Shop.UpdateShopList("building");
                BrataRen.Farmest.UiUtils.Shop.UpdateTabs("building");

            }
        }
        else if (BrataRen.Farmest.ConfigUtils.config.products[itemType].type == "animal")
        {
            BrataRen.Farmest.AnimalConfigData animalConfig = BrataRen.Farmest.AnimalUtils.GetProductAnimalConfig(itemType).Value;
            string feedType = animalConfig.animalFeed;
            string productType = animalConfig.productId;
            int feedAmount = animalConfig.feedCost[0];
                        
            int inputAmount = GetRequirementItemAmount(feedType);
                        
            result = inputAmount / feedAmount;
        }

        if (result < 1)
        {
            result = 1;
        }

        return result;
    }
    
    
    /// <summary>
    /// Chooses the segment with the largest lower bound not above orderNum by keeping the last
    /// matching key while enumerating. Item2 is not checked, so order numbers past 1000 still map
    /// to the linear segment.
    /// </summary>
    private static RequirementCalculationFunc GetRequirementFuncForOrder(int orderNum)
    {
        var thresholdKey = new Tuple<int, int>(0, 0);
        foreach (var key in _functionThresholds.Keys)
        {
            if (key.Item1 <= orderNum)
            {
                thresholdKey = key;
            }
        }

        // The key stays at the (0,0) sentinel only when orderNum is below 1, such as an item
        // ordered before its unlock order. In that case the first segment is used, and only an
        // empty table reaches the throw.
        if (_functionThresholds.ContainsKey(thresholdKey))
        {
            return _functionThresholds[thresholdKey];
        }
        else
        {
            Debug.LogError($"[OrderBalance] ERROR: Cannot match order number {orderNum} to a function in our curve! Defaulting to first function.");
            foreach (RequirementCalculationFunc calculationFunc in _functionThresholds.Values)
            {
                return calculationFunc;
            }
            Debug.LogError("[OrderBalance] No order functions have been defined. Crashing.");
            throw new KeyNotFoundException("No keys found that matches order number: " + orderNum);
        }
    }

}
