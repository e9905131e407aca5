/*
 * Runs the building life cycle on Entitas entities: shop unlock checks against the player's XP
 * level, purchases through Util.CanBuy, placement as a 2x2 grid element, construction and recipe
 * timers advanced by elapsed seconds, and the move of products from active to ready to storage.
 * The state is the BuildingGridData taken from each entity's building component. The methods
 * update that data and then refresh the view controller and building menu. Crafting needs finished
 * construction and no active recipe. CollectProducts runs before a new recipe starts, so ready
 * products are credited under the recipe that made them.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class BuildingUtils
    {
        /// <summary>
        /// Every building takes a 2x2 block of grid nodes, whatever its id or level.
        /// </summary>
        private static readonly IntVector2 BUILDING_SIZE = new IntVector2(2, 2);

        public static BuildingConfigData GetBuildingConfig(string id)
        {
            return ConfigUtils.config.buildings[id];
        }

        public static bool IsBuildingUnlocked(string id)
        {
            return PlayerUtils.game.player.xpLevel >= GetBuildingConfig(id).unlockLevel;
        }

        /// <summary>
        /// Returns a building whose unlockLevel equals xpLevel exactly. If several match, it
        /// returns whichever the dictionary enumerates first, and if none match it returns a
        /// default-constructed config.
        /// </summary>
        public static BuildingConfigData GetUnlockedBuilding(int xpLevel)
        {
            foreach (var pair in ConfigUtils.config.buildings)
            {
                if (pair.Value.unlockLevel == xpLevel)
                {
                    return pair.Value;
                }
            }
            return new BuildingConfigData();
        }

        public static void UpdateBuildingLocks()
        {
            // Only the building tab is rebuilt, and only when it is the open tab.
            if (UiUtils.Shop.GetCurrentTab().Equals("building"))
            {
                UiUtils.Shop.UpdateShopList("building");
            }
        }

        public static bool BuyBuilding(string id)
        {
            Pool pool = Pools.sharedInstance.game;
            BuildingConfigData config = GetBuildingConfig(id);

            // The lock check runs before CanBuy, so a locked building neither picks a tile nor
            // shows the gold or room popup.
            if (!IsBuildingUnlocked(id))
            {
                return false;
            }

            IntVector2 gridPosition;
            if (!Util.CanBuy(config.purchaseCost, BUILDING_SIZE, out gridPosition))
            {
                return false;
            }

            // Gold is spent only after CanBuy has confirmed both enough gold and a free 2x2 spot.
            PlayerUtils.SpendSoftCurrency(config.purchaseCost);
            AnalyticsUtils.SendEconSpendEvent("buy", id, 1, config.purchaseCost);

            // A new building starts at level 1, under construction, with its timer at zero.
            BuildingGridData data = new BuildingGridData();
            data.id = id;
            data.level = 1;
            data.timer = 0f;
            data.isUnderConstruction = true;

            CreateBuildingEntity(pool, gridPosition, data);
            GameServices.GetAudioService().PlayEffect("building_placed");
            return true;
        }

        public static Entity CreateBuildingEntity(Pool pool, IntVector2 gridPosition, BuildingGridData data)
        {
            // The grid element records the pool's grid entity together with the origin and size.
            // GridUtils.Place then puts the entity on those nodes, and the world position is set
            // to the centre of the 2x2 nodes.
            Entity gridEntity = pool.gridEntity;

            Entity e = pool.CreateEntity();
            e.AddBuilding(0f, data);
            e.AddGridElement(gridEntity, gridPosition, BUILDING_SIZE);
            GridUtils.Place(gridEntity, e, gridPosition);
            e.AddPosition(GridUtils.GetWorldCenterOfNodes(gridEntity.gridConfig, gridPosition, BUILDING_SIZE));
            e.AddPrefab("Building");
            return e;
        }

        // Live counterpart of InitializeGameSystem.AddBuilding.
        public static void AddTimeForBuildings(Entity e, float seconds)
        {
            BuildingGridData building = e.building.data;
            bool changed = false;

            // Time goes to construction first. Any time left past the end of construction is
            // dropped, not spent on a recipe.
            if (building.isUnderConstruction)
            {
                float t = building.timer + seconds;
                // The test is strictly greater: if t equals constructionTime exactly, the building
                // stays under construction with its timer at that value.
                if (t > GetBuildingConfig(building.id).constructionTime)
                {
                    building.isUnderConstruction = false;
                    building.timer = 0.0f;
                    changed = true;
                }
                else
                {
                    building.timer += seconds;
                }
            }
            else if (building.activeRecipe != null && building.activeAmount > 0)
            {
                float t = building.timer + seconds;
                float requiredTime = building.activeRecipe.requiredTime;
                // This is the number of whole recipes finished in t. For example, requiredTime 10,
                // timer 4 and seconds 23 give t 27 and productionCount 2. With activeAmount 5 that
                // leaves 3 active, raises ready by 2 and sets the timer to 7.
                int productionCount = (int)(t / requiredTime);
                int activeAmount = building.activeAmount;
                int readyAmount = building.readyAmount;

                if (t > requiredTime)
                {
                    // The clamps cap the move at what is still active. With activeAmount 1 and
                    // productionCount 2, active becomes 0 and ready rises by only 1.
                    building.activeAmount = Mathf.Clamp(building.activeAmount - productionCount, 0, activeAmount + readyAmount);
                    building.readyAmount = Mathf.Clamp(building.readyAmount + productionCount, 0, activeAmount + readyAmount);
                    building.readyRecipe = building.activeRecipe;
                    building.timer = t % requiredTime;

                    // When nothing is left to make, the recipe is cleared and the rest of t is
                    // dropped.
                    if (building.activeAmount <= 0)
                    {
                        building.activeRecipe = null;
                        building.timer = 0.0f;
                    }
                    changed = true;
                }
                else
                {
                    building.timer += seconds;
                }
            }

            // The entity must have a view with a BuildingViewController. A state change redraws
            // the building and its menu; otherwise only the timers are refreshed.
            BuildingViewController view = e.view.controller.gameObject.GetComponent<BuildingViewController>();
            if (changed)
            {
                view.UpdateVisual();
                UiUtils.Building.UpdateBuildingMenu(e);
            }
            else
            {
                view.UpdateTimer();
                UiUtils.Building.UpdateBuildingMenuTimer(e, building.activeRecipe);
            }
        }

        public static void StartCrafting(Entity e, RecipeData recipe)
        {
            BuildingGridData data = e.building.data;
            // Nothing happens, and nothing is spent, while the building is under construction,
            // while a recipe is active, or when ProductUtils.CanProduce rejects the recipe.
            if (data.isUnderConstruction || data.activeRecipe != null || !ProductUtils.CanProduce(recipe))
            {
                return;
            }

            // the ready products of the last recipe go to storage first: readyRecipe names the new one from now on
            CollectProducts(e);

            // Inputs are paid by adding negative amounts, pairing inputId and inputAmount by
            // index.
            for (int i = 0; i < recipe.inputId.Length; i++)
            {
                ProductUtils.AddRemoveProduct(recipe.inputId[i], -recipe.inputAmount[i]);
            }

            data.activeRecipe = recipe;
            // Only the first output counts: activeAmount is taken from outputAmount[0], and the
            // analytics event reports only the first input and the first output.
            data.activeAmount = recipe.outputAmount[0];
            data.timer = 0f;

            SessionUtils.IncreaseCraft();
            AnalyticsUtils.SendCraftEvent(recipe.outputId[0], recipe.outputAmount[0], recipe.inputId[0], recipe.inputAmount[0]);

            if (e.hasView)
            {
                e.view.controller.gameObject.GetComponent<BuildingViewController>().UpdateVisual();
            }
        }

        public static void CollectProducts(Entity e)
        {
            BuildingGridData data = e.building.data;
            // With readyAmount at 0 or less there is nothing to collect, and the view and menu are
            // not refreshed.
            if (data.readyAmount <= 0)
            {
                return;
            }

            // The product credited is the first output of readyRecipe, so readyRecipe must still
            // name the recipe that made the ready items.
            string productId = data.readyRecipe.outputId[0];
            ProductUtils.AddRemoveProduct(productId, data.readyAmount);
            AnimationUtils.CreateHarvestEffect(e, productId);
            data.readyAmount = 0;

            if (e.hasView)
            {
                e.view.controller.gameObject.GetComponent<BuildingViewController>().UpdateVisual();
            }
            UiUtils.Building.UpdateBuildingMenu(e);
        }

        public static void AccelerateBuilding(Entity e)
        {
            BuildingGridData data = e.building.data;
            // Finishes whichever job is running: construction ends at once, or every active unit
            // becomes ready under the active recipe. With neither running, only the view and menu
            // refresh. Nothing here charges the player.
            if (data.isUnderConstruction)
            {
                data.isUnderConstruction = false;
                data.timer = 0f;
            }
            else if (data.activeRecipe != null)
            {
                data.readyAmount += data.activeAmount;
                data.readyRecipe = data.activeRecipe;
                data.activeAmount = 0;
                data.activeRecipe = null;
                data.timer = 0f;
            }

            e.view.controller.gameObject.GetComponent<BuildingViewController>().UpdateVisual();
            UiUtils.Building.UpdateBuildingMenu(e);
        }

        public static void UpgradeBuilding(Entity e)
        {
            // There is no maxLevel check here; IsMergeable is what refuses a target already at
            // maxLevel.
            e.building.data.level++;

            BuildingViewController view = e.view.controller.gameObject.GetComponent<BuildingViewController>();
            view.UpdateVisual();
            view.UpgradeAnimation();
        }

        public static bool IsMergeable(BuildingGridData target, BuildingGridData moving)
        {
            // A merge needs the same id and level, a target below its maxLevel, and neither
            // building under construction.
            return target.id == moving.id && target.level == moving.level &&
                target.level < GetBuildingConfig(target.id).maxLevel &&
                !target.isUnderConstruction && !moving.isUnderConstruction;
        }
    }
}
