using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using BrataRen.Farmest;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.AnalyticsService;
using BrataRen.Framework.Services.DBService;
using Entitas;
using Newtonsoft.Json;
using System;

/// <summary>
/// Provider for Quest system
/// </summary>
public class OrderProvider : IProvider
{
    #region Events
    public delegate void OrdersUpdated();

    /// <summary>
    /// Event is fired when the Order Provider updates the orders.
    /// </summary>
    public static event OrdersUpdated OnOrdersUpdated;
    #endregion

    #region Fields
    public const int InitialOrdersCount = 4;
    public const int MaxOrders = 10;
    public const int MaxRequirements = 3;
    bool isInited;
    public const string activeOrdersDbKey = "QuestsProvider_activeQuests";
    public const string lastGivenOrderIdDbKey = "QuestsProvider_lastGivenOrderId";

    const string OrderType_random = "OrderType_random";
    const string OrderType_failsafe = "OrderType_failsafe";
    const string OrderType_weighted = "OrderType_weighted";
    #endregion

    #region Service
    public void Start()
    {
    }

    public void Destroy()
    {

    }

    public void Awake()
    {
    }
    #endregion
    #region Public API

    void save()
    {
        PlayerUtils.Save();
    }

    /// <summary>
    /// Temporary code.
    /// Migrate from old system by PlayerPrefs to new one by PlayerUtils.
    /// </summary>
    void checkForMigrationFromOldSystem()
    {
        if (PlayerUtils.game.player.orders == null)
        {
            PlayerUtils.game.player.orders = newOrdersData();
            string json = GameServices.GetDB().GetString(activeOrdersDbKey, null);
            if (!String.IsNullOrEmpty(json))
            {
                List<QuestData> questDatas = JsonConvert.DeserializeObject<List<QuestData>>(json);
                foreach (QuestData questData in questDatas)
                {
                    // Only old quests whose completionTime is still ahead are carried over. Each
                    // gets a newly chosen customer and fixed story text.
                    if (questData.completionTime > DateTime.UtcNow)
                    {
                        OrderData orderData = new OrderData();
                        orderData.id = questData.id;
                        orderData.rewardXp = questData.rewardXp;
                        orderData.rewardGold = questData.rewardGold;
                        orderData.requirements = questData.requirements;
                        orderData.customer = this.getRandomCustomer();
                        orderData.story = "'s order";
                        PlayerUtils.game.player.orders.activeOrders.Add(orderData);
                    }
                }
            }

            // Carrying over the old id keeps new order ids after the migrated ones and, when
            // nonzero, skips the initial batch.
            PlayerUtils.game.player.orders.lastGivenOrderId = GameServices.GetDB().GetInt(lastGivenOrderIdDbKey, 0);

            if (OrderProvider.OnOrdersUpdated != null)
            {
                OrderProvider.OnOrdersUpdated();
            }
        }
    }

    void checkForMigrationFromOrdersDataV1()
    {
        if (PlayerUtils.game.player.orders.version == 1)
        {
            // Version 1 data gets a fresh cooldown starting now, sized by the current active
            // count. It is then marked as version 2, so this runs once.
            PlayerUtils.game.player.orders.nextGenerationTime = DateTime.UtcNow.Add(OrderBalance.GetCooldownForActiveOrdersCount(PlayerUtils.game.player.orders.activeOrders.Count));
            PlayerUtils.game.player.orders.version = 2;
        }
    }

    /// <summary>
    /// Returns a brand new default OrdersData
    /// </summary>
    /// <returns></returns>
    public OrdersData newOrdersData()
    {
        return new OrdersData()
        {
            activeOrders = new List<OrderData>(),
            lastGivenOrderId = 0,
            nextGenerationTime = DateTime.UtcNow,
        };
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Init()
    {
        if (isInited) return;

        // Migrations run first because generateInitial and update read player.orders, which stays
        // null until the old-system migration creates it.
        checkForMigrationFromOldSystem();
        checkForMigrationFromOrdersDataV1();

        // generateInitial only acts when lastGivenOrderId is 0, so migrated players with an
        // earlier id get no starting batch.
        generateInitial();
        update();

        // run the tick loop
        Main.GetInstance().StartCoroutine(updateCoroutine(1));

        // isInited is set last, and a second Init call returns early without starting another tick
        // loop.
        isInited = true;
    }

    void generateInitial()
    {
        // generate orders on start if none present
        // could happen on first start or on restarting the game without ever getting any orders
        if (PlayerUtils.game.player.orders.lastGivenOrderId == 0)
        {
            // generate increments lastGivenOrderId, so after this loop it is 4 and the batch is
            // never repeated. These orders bypass the tutorial check and the cooldown.
            for (int i = 0; i < InitialOrdersCount; i++)
            {
                generate();
            }
            // The update event and the sound fire once for the whole batch.
            postGenerate();
        }
    }

    IEnumerator updateCoroutine(float waitTime)
    {
        bool forever = true;
        while (forever)
        {
            // WaitForSeconds uses scaled time, so the tick stops while Time.timeScale is 0.
            yield return new WaitForSeconds(waitTime);
            update();
        }
    }

    /// <summary>
    /// Update the instance.
    /// </summary>
    void update()
    {
        controlledGenerate();
    }
    #endregion

    #region Helper methods
    void controlledGenerate()
    {
        bool anyOrderGenerated = false;
        // nextGenerationTime advances from its own previous value rather than from now. After time
        // away, the loop therefore catches up and adds several orders in one tick, until it
        // reaches the present or the board holds MaxOrders. Nothing is generated until
        // tutorials[4] is completed.
        while (PlayerUtils.game.player.orders.activeOrders.Count < OrderProvider.MaxOrders && DateTime.UtcNow >= PlayerUtils.game.player.orders.nextGenerationTime
            && ConfigUtils.config.tutorials != null && ConfigUtils.config.tutorials[4].isCompleted)
        {
            // The cooldown is looked up with the count before this order is added, so each step's
            // wait depends on how full the board already was.
            PlayerUtils.game.player.orders.nextGenerationTime = PlayerUtils.game.player.orders.nextGenerationTime.Add(OrderBalance.GetCooldownForActiveOrdersCount(PlayerUtils.game.player.orders.activeOrders.Count));
            this.generate();
            anyOrderGenerated = true;
        }
        if (anyOrderGenerated)
        {
            this.postGenerate();
        }
    }

    public void bulkGenerate(int count)
    {
        bool anyOrderGenerated = false;
        for (int i = 0; i < count; i++)
        {
            if (PlayerUtils.game.player.orders.activeOrders.Count < OrderProvider.MaxOrders)
            {
                // Unlike controlledGenerate, the timer restarts from now for each order added, so
                // the wait after a bulk grant starts at the last one. Iterations past MaxOrders
                // are skipped, and a count of 0 or less does nothing.
                PlayerUtils.game.player.orders.nextGenerationTime = DateTime.UtcNow.Add(OrderBalance.GetCooldownForActiveOrdersCount(PlayerUtils.game.player.orders.activeOrders.Count));
                this.generate();
                anyOrderGenerated = true;
            }
        }
        if (anyOrderGenerated)
        {
            this.postGenerate();
        }
    }

    void generate()
    {
        int orderId = this.getNewOrderId();
        int requirementCount = this.getRequirementCount();
        string orderType = this.GetOrderType();
        // Failsafe orders draw from items the current farm can produce rather than from the
        // unlocked config list.
        string[] itemTypes = orderType.Equals(OrderType_failsafe) ? this.getFailsafeItemTypes() : this.getUnlockedItemTypes();

        Dictionary<string, int> itemWeights = new Dictionary<string, int>();

        for (int i = 0; i < itemTypes.Length; i++)
        {
            int itemWeight = 1;
            // Only weighted orders scale by stock; random and failsafe orders give every item the
            // same weight of 1.
            if (orderType.Equals(OrderType_weighted) && PlayerUtils.game.player.products.ContainsKey(itemTypes[i]))
            {
                int amount = PlayerUtils.game.player.products[itemTypes[i]].amount;
                if (ConfigUtils.config.products[itemTypes[i]].type == "basic")
                {
                    itemWeight = Mathf.CeilToInt(amount / ConfigUtils.config.products[itemTypes[i]].capacityModifier);
                }
                else if (ConfigUtils.config.products[itemTypes[i]].type == "recipe")
                {
                    // Recipe items are weighted through their first recipe input: by owned product
                    // times that input amount, or by the input's own stock when none of the
                    // product is owned.
                    RecipeData recipe = ProductUtils.GetProductRecipe(itemTypes[i]);
                    int recipeAmount = recipe.inputAmount[0];
                    string baseCropType = recipe.inputId[0];
                    if (amount > 0)
                    {
                        itemWeight = Mathf.CeilToInt(amount * recipeAmount / ConfigUtils.config.products[baseCropType].capacityModifier);
                    }
                    else
                    {
                        int baseCropAmount = PlayerUtils.game.player.products[baseCropType].amount;
                        itemWeight = Mathf.CeilToInt(baseCropAmount / ConfigUtils.config.products[baseCropType].capacityModifier);
                    }
                }
                else if (ConfigUtils.config.products[itemTypes[i]].type == "animal")
                {
                    // Animal products are weighted the same way, through the animal's feed and its
                    // first feed cost.
                    AnimalConfigData animalConfig = AnimalUtils.GetProductAnimalConfig(itemTypes[i]).Value;
                    string feed = animalConfig.animalFeed;
                    int feedCost = animalConfig.feedCost[0];
                    if (amount > 0)
                    {
                        itemWeight = Mathf.CeilToInt(amount * feedCost / ConfigUtils.config.products[feed].capacityModifier);
                    }
                    else
                    {
                        int feedAmount = PlayerUtils.game.player.products[feed].amount;
                        itemWeight = Mathf.CeilToInt(feedAmount / ConfigUtils.config.products[feed].capacityModifier);
                    }
                }
            }

            // Every candidate keeps a weight of at least 1, so items the player holds none of can
            // still be picked.
            if (itemWeight < 1) itemWeight = 1;
            itemWeights.Add(itemTypes[i], itemWeight);
        }

        // Items are drawn with replacement, so the same item can come up twice. Its amounts are
        // then summed, and the order ends with fewer distinct requirements than requirementCount.
        // An empty item list gives an order with no requirements and no gold.
        if (requirementCount > itemTypes.Length) requirementCount = itemTypes.Length;
        OrderData orderData = new OrderData();
        orderData.id = orderId;
        orderData.requirements = new Dictionary<string, int>();
        for (int i = 0; i < requirementCount; i++)
        {
            string itemId = Util.weightedRandom(itemWeights);
            if (orderData.requirements.ContainsKey(itemId))
            {
                orderData.requirements[itemId] = orderData.requirements[itemId] + OrderBalance.GetRequirementItemAmount(itemId);
            }
            else
            {
                orderData.requirements.Add(itemId, OrderBalance.GetRequirementItemAmount(itemId));
            }
        }
        foreach (KeyValuePair<string, int> pair in orderData.requirements)
        {
            // Gold is summed over the final amounts, after any repeated draws were merged.
            orderData.rewardGold += OrderBalance.GetRewardGold(pair.Key, pair.Value);
        }
        orderData.rewardXp = OrderBalance.GetRewardXp();
        orderData.customer = this.getRandomCustomer();
        orderData.story = ConfigUtils.config.orders.stories[UnityEngine.Random.Range(0, ConfigUtils.config.orders.stories.Count)];

        if (orderData.rewardGold < 0)
        {
            Debug.LogError("[OrderProvider] Reward gold was less then 0(" + orderData.rewardGold + "), defaulting to 0");
            orderData.rewardGold = 0;
        }

        PlayerUtils.game.player.orders.activeOrders.Add(orderData);

        AnalyticsUtils.SendNewOrderEvent(orderData.id, orderData.rewardGold, (int)orderData.rewardXp, orderData.requirements);
    }

    string GetOrderType()
    {
        // With MaxOrders at 10, any order generated while 9 or more are active is failsafe, so the
        // last slots ask only for items the player can currently produce.
        if (PlayerUtils.game.player.orders.activeOrders.Count >= (OrderProvider.MaxOrders - 1))
        {
            return OrderType_failsafe;
        }
        // generate has already incremented lastGivenOrderId, so this tests the new order's id, and
        // weighted wins when both divisors match. For example, with everyNthOrderWeighted 5,
        // orders 5, 10 and 15 are weighted.
        if (PlayerUtils.game.player.orders.lastGivenOrderId % ConfigUtils.config.orders.everyNthOrderWeighted == 0)
        {
            return OrderType_weighted;
        }
        if (PlayerUtils.game.player.orders.lastGivenOrderId % ConfigUtils.config.orders.everyNthOrderFailsafe == 0)
        {
            return OrderType_failsafe;
        }
        return OrderType_random;
    }

    /// <summary>
    /// Executed after one order or more were generated
    /// </summary>
    void postGenerate()
    {
        GameServices.GetAudioService().PlayEffect("cropavailable", 1, 1, false);
        if (OrderProvider.OnOrdersUpdated != null)
        {
            OrderProvider.OnOrdersUpdated();
        }
    }

    int getNewOrderId()
    {
        PlayerUtils.game.player.orders.lastGivenOrderId++;
        return PlayerUtils.game.player.orders.lastGivenOrderId;
    }

    int getRandomCustomer()
    {
        return CustomerVisualFactory.Instance.GetRandomCustomer();
    }

    int getRequirementCount()
    {
        // getUnlockedItemTypes is random per call, so this count comes from a different draw than
        // the item list used in generate. generate clamps it again to the list it actually uses.
        return Math.Min(MaxRequirements, getUnlockedItemTypes().Length);
    }
    #endregion

    #region Querries
    /// <summary>
    /// Returns the order data by the specified order id or returns null.
    /// </summary>
    /// <param name="orderId">Order id</param>
    /// <returns></returns>
    public OrderData getOrderWithId(int orderId)
    {
        foreach (OrderData orderData in PlayerUtils.game.player.orders.activeOrders)
        {
            if (orderData.id == orderId)
            {
                return orderData;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the time until the next order or null if it can't be generated now
    /// </summary>
    /// <returns>a TimeSpan indicating when the next order will be available or null</returns>
    public TimeSpan? getCooldownUntilNextOrNull()
    {
        if (PlayerUtils.game.player.orders.activeOrders.Count >= OrderProvider.MaxOrders)
        {
            return null;
        }
        if (ConfigUtils.config.tutorials != null && !ConfigUtils.config.tutorials[4].isCompleted)
        {
            return null;
        }
        // A negative remainder means generation is due on the next tick, so null is returned
        // instead of a zero or negative span.
        TimeSpan cooldown = PlayerUtils.game.player.orders.nextGenerationTime.Subtract(DateTime.UtcNow);
        if (cooldown.TotalMilliseconds < 0)
        {
            return null;
        }
        return cooldown;
    }

    /// <summary>
    /// Returns the order cooldown duration in seconds or 0
    /// </summary>
    /// <returns></returns>
    public int getNextOrderCooldownForAnalytics()
    {
        TimeSpan? cooldownNullable = this.getCooldownUntilNextOrNull();
        if (!cooldownNullable.HasValue)
        {
            return 0;
        }
        // Truncated to whole seconds; 0 also covers every case where getCooldownUntilNextOrNull
        // returns null.
        return (int)cooldownNullable.Value.TotalSeconds;
    }

    /// <summary>
    /// Returns the time until the order board is full or null if it can't be generated now
    /// </summary>
    /// <returns>a TimeSpan indicating when the order board will be full or null</returns>
    public TimeSpan? getCooldownUntilFullOrNull()
    {
        TimeSpan? cooldownUntilNextOrNull = getCooldownUntilNextOrNull();
        if (!cooldownUntilNextOrNull.HasValue)
        {
            return null;
        }
        TimeSpan fullCooldown = cooldownUntilNextOrNull.Value;
        // add each missing orders cooldown to the full cooldown and return it
        int ordersToFull = MaxOrders - PlayerUtils.game.player.orders.activeOrders.Count;
        // Starts at 1 because the first missing order is already covered by the time until next.
        // For example, with 7 active orders, ordersToFull is 3, and the cooldowns for 8 and 9
        // active orders are added.
        for (int i = 1; i < ordersToFull; i++)
        {
            fullCooldown = fullCooldown.Add(OrderBalance.GetCooldownForActiveOrdersCount(PlayerUtils.game.player.orders.activeOrders.Count + i));
        }
        return fullCooldown;
    }

    /// <summary>
    /// Returns whether or not the order with the specified orderId has been fulfilled by the player.
    /// </summary>
    /// <param name="orderId"></param>
    /// <returns></returns>
    public bool isOrderFulfilled(int orderId)
    {
        OrderData orderData = this.getOrderWithId(orderId);
        foreach (KeyValuePair<string, int> pair in orderData.requirements)
        {
            int requiredAmount = pair.Value;
            int ownedAmount = ProductUtils.GetNumberOfProduct(pair.Key);
            if (requiredAmount > ownedAmount)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns whether or not the specified Order is Ready to be handed in.
    /// </summary>
    /// <param name="orderData"></param>
    /// <returns></returns>
    public bool IsOrderReady(OrderData orderData)
    {
        bool isReady = true;
        foreach (KeyValuePair<string, int> pair in orderData.requirements)
        {
            bool requirementCompleted = IsOrderRequirementCompleted(orderData, pair.Key);
            if (!requirementCompleted)
            {
                isReady = false;
            }
        }
        return isReady;
    }

    /// <summary>
    /// Returns whether or not the specified requirement of the specified Order is Ready to be handed in.
    /// </summary>
    /// <param name="orderData"></param>
    /// <returns></returns>
    public bool IsOrderRequirementCompleted(OrderData orderData, string requirement)
    {
        int requiredAmount = orderData.requirements[requirement];
        return ProductUtils.GetNumberOfProduct(requirement) >= requiredAmount;
    }
    #endregion

    #region Mutator methods
    /// <summary>
    /// Tries to complete the order with the given id and returns whether or not it was completed.
    /// If the order can't be completed because of insufficient quantities of requirements it will return false.
    /// </summary>
    /// <param name="orderId"></param>
    /// <returns>true if the order was completed, false if the order can't be completed</returns>
    public bool tryCompleteQuest(int orderId)
    {
        // Amounts are checked before anything is removed, so a partly stocked order removes
        // nothing and returns false.
        if (!this.isOrderFulfilled(orderId))
        {
            return false;
        }
        OrderData orderData = this.getOrderWithId(orderId);
        // sell the required items
        foreach (KeyValuePair<string, int> pair in orderData.requirements)
        {
            ProductUtils.AddRemoveProduct(pair.Key, -pair.Value);
        }
        // Products are removed and saved before rewards are granted.
        this.save();

        PlayerUtils.game.player.orders.completedOrders++;
        PlayerUtils.EarnSoftCurrency(orderData.rewardGold);
        PlayerUtils.AddXp(orderData.rewardXp);
        SessionUtils.IncreaseCompletedOrders();

        AnalyticsUtils.SendEconEarnEvent("order_complete", string.Empty, 0, orderData.rewardGold);

        GameServices.GetAudioService().PlayEffect("ordercompleted", 1, 1, false);

        AnalyticsUtils.SendOrderCompleteEvent(orderData.id, orderData.rewardGold, (int)orderData.rewardXp, orderData.requirements);

        // While the board is full, controlledGenerate stops, so nextGenerationTime can lie in the
        // past. Restarting it here keeps a freed slot from being refilled on the very next tick.
        // This runs before the order is removed, so it uses the full-board count.
        if (PlayerUtils.game.player.orders.activeOrders.Count >= MaxOrders)
        {
            PlayerUtils.game.player.orders.nextGenerationTime = DateTime.UtcNow.Add(OrderBalance.GetCooldownForActiveOrdersCount(PlayerUtils.game.player.orders.activeOrders.Count));
        }
        PlayerUtils.game.player.orders.activeOrders.Remove(orderData);

        // update orders
        if (OrderProvider.OnOrdersUpdated != null)
        {
            OrderProvider.OnOrdersUpdated();
        }

        GameServices.GetAdManager().ShowInterstitialFromOrder();

        return true;
    }
    #endregion

    #region failsafe
    // this part searches the global config which item types are producable
    // can later be replaces with automatic item types gathered in game despite of the config

    /// <summary>
    /// Entry point for the failsafe item searching
    /// </summary>
    /// <returns>The failsafe item types.</returns>
    public string[] getFailsafeItemTypes()
    {
        List<string> productableTypes = new List<string>();
        // get all crops
        Group crops = Pools.sharedInstance.game.GetGroup(GameMatcher.Crop);
        foreach (Entity e in crops.GetEntities())
        {
            if (!productableTypes.Contains(e.crop.data.id))
            {
                productableTypes.Add(e.crop.data.id);
            }
        }
        // get all buildings and their possible recipe outputs, if the recipe inputs are already present
        Group buildings = Pools.sharedInstance.game.GetGroup(GameMatcher.Building);
        foreach (Entity e in buildings.GetEntities())
        {
            // Only row 0 of each building's recipe table is read.
            for (int i = 0; i < BuildingUtils.GetBuildingConfig(e.building.data.id).recipes.GetLength(1); i++)
            {
                bool allInputIdsFulfilled = true;
                // An output is added only if all its inputs are already listed. Buildings are
                // scanned once in entity order, so a recipe whose input comes from a later
                // building's output is not included.
                foreach (string id in BuildingUtils.GetBuildingConfig(e.building.data.id).recipes[0, i].inputId)
                {
                    if (!productableTypes.Contains(id))
                    {
                        allInputIdsFulfilled = false;
                    }
                }
                if (allInputIdsFulfilled)
                {
                    foreach (string id in BuildingUtils.GetBuildingConfig(e.building.data.id).recipes[0, i].outputId)
                    {
                        if (!productableTypes.Contains(id))
                        {
                            productableTypes.Add(id);
                        }
                    }
                }
            }
        }
        // get the outputs of all animals that are present
        Group animals = Pools.sharedInstance.game.GetGroup(GameMatcher.Animal);
        // Animals are scanned after buildings, so a recipe output can count as feed.
        foreach (Entity e in animals.GetEntities())
        {
            string feed = AnimalUtils.GetAnimalConfig(e.animal.data.id).animalFeed;
            string products = AnimalUtils.GetAnimalConfig(e.animal.data.id).productId;
            if (productableTypes.Contains(feed))
            {
                if (!productableTypes.Contains(products))
                {
                    productableTypes.Add(products);
                }
            }
        }
        if (productableTypes.Count > 0)
        {
            string[] result = new string[productableTypes.Count];
            productableTypes.CopyTo(result, 0);
            return result;
        }
        // this item gets added if we find no item at all. otherwise the loop will NPE
        return new string[] { "tomato" };
    }
    #endregion

    #region Item selection
    // this part searches the global config which item types are unlocked at the current player lvl and order lvl

    /// <summary>
    /// Entry point for the item selection
    /// </summary>
    public string[] getUnlockedItemTypes()
    {
        string[] itemTypesArray = new string[ConfigUtils.config.products.Keys.Count];
        ConfigUtils.config.products.Keys.CopyTo(itemTypesArray, 0);
        List<string> itemTypesList = new List<string>();
        for (int i = 0; i < itemTypesArray.Length; i++)
        {
            float rnd = UnityEngine.Random.Range(0f, 1f);
            // Each product joins the pool only with its includeChance, so repeated calls return
            // different lists and may return an empty one.
            if (rnd < ConfigUtils.config.products[itemTypesArray[i]].includeChance)
            {
                if (ConfigUtils.config.products[itemTypesArray[i]].type == "basic")
                {
                    // simple product, comes as pack
                    // check the unlocked at order number generated to add it to the pool
                    if (PlayerUtils.game.player.orders.lastGivenOrderId >= (ConfigUtils.config.products[itemTypesArray[i]].unlockForOrdersAtOrderNumber))
                    {
                        itemTypesList.Add(itemTypesArray[i]);
                    }
                }
                else if (ConfigUtils.config.products[itemTypesArray[i]].type == "recipe")
                {
                    // assembled product, get the level from the building in the recipe
                    int unlockLevel = ProductUtils.GetProductBuildingConfig(itemTypesArray[i]).Value.unlockLevel;
                    bool unlockedAtXpLvl = PlayerUtils.game.player.xpLevel >= unlockLevel;
                    
                    // get the input crop to check for level and orders generated
                    string cropType = ProductUtils.GetProductRecipe(itemTypesArray[i]).inputId[0];
                    bool cropUnlockedAtXpLvl = PlayerUtils.game.player.xpLevel >= ConfigUtils.config.crops[cropType].stockLevel[0];
                    // A recipe product unlocks by order number through its input crop's product
                    // entry, not through its own.
                    bool unlockedAtOrderNumber = PlayerUtils.game.player.orders.lastGivenOrderId >= ConfigUtils.config.products[cropType].unlockForOrdersAtOrderNumber;
                    if (unlockedAtXpLvl && cropUnlockedAtXpLvl && unlockedAtOrderNumber)
                    {
                        itemTypesList.Add(itemTypesArray[i]);
                    }
                }
                else if (ConfigUtils.config.products[itemTypesArray[i]].type == "animal")
                {
                    // animal product, get the level from the animal
                    int unlockLevel = AnimalUtils.GetProductAnimalConfig(itemTypesArray[i]).Value.unlockLevel;
                    bool unlockedAtXpLvl = PlayerUtils.game.player.xpLevel >= unlockLevel;

                    // get the feed to check for level and orders generated
                    string feedType = AnimalUtils.GetProductAnimalConfig(itemTypesArray[i]).Value.animalFeed;
                    bool feedUnlockedAtXpLvl = PlayerUtils.game.player.xpLevel >= ConfigUtils.config.crops[feedType].stockLevel[0];
                    // Animal products likewise unlock by order number through their feed's product
                    // entry.
                    bool unlockedAtOrderNumber = PlayerUtils.game.player.orders.lastGivenOrderId >= ConfigUtils.config.products[feedType].unlockForOrdersAtOrderNumber;
                    if (unlockedAtXpLvl && feedUnlockedAtXpLvl && unlockedAtOrderNumber)
                    {
                        itemTypesList.Add(itemTypesArray[i]);
                    }
                }
                
            }
        }
        string[] result = new string[itemTypesList.Count];
        itemTypesList.CopyTo(result, 0);
        return result;
    }
    #endregion
    #region Config
    /// <summary>
    /// Used only for restoring the order configs, for testing purpose
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static OrdersConfigData CreateConfigData(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);

        return JsonConvert.DeserializeObject<OrdersConfigData>(text.text);
    } 
    #endregion
}
