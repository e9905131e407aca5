/*
 * Runs animal logic for the Game pool: config lookup in ConfigUtils.config.animals, buying and
 * placing 2x2 animal entities, and advancing them through construction, a fed active period and
 * production. Each animal's state is the AnimalGridData in its animal component, changed in place,
 * so updates stay on the entity. After a change the methods refresh the AnimalViewController on
 * the entity's view. Some also refresh the info panel when UiUtils.Animal shows that entity. Feed
 * and products move through ProductUtils.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class AnimalUtils
    {
        /// <summary>
        /// Every animal covers 2 by 2 cells; this size drives the free-space search, grid placement
        /// and world centre.
        /// </summary>
        private static readonly IntVector2 ANIMAL_SIZE = new IntVector2(2, 2);

        public static AnimalConfigData GetAnimalConfig(string id)
        {
            // Dictionary indexer, so an id missing from the config throws KeyNotFoundException.
            return ConfigUtils.config.animals[id];
        }

        /// <summary>
        /// Returns the first animal with a matching productId, or null; if two share a product,
        /// Dictionary order decides.
        /// </summary>
        public static AnimalConfigData? GetProductAnimalConfig(string productId)
        {
            foreach (var pair in ConfigUtils.config.animals)
            {
                if (pair.Value.productId == productId)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public static bool IsAnimalUnlocked(string id)
        {
            // With unlockLevel 5, a player at level 5 or above gets true.
            return PlayerUtils.game.player.xpLevel >= GetAnimalConfig(id).unlockLevel;
        }

        /// <summary>
        /// Matches unlockLevel exactly, giving the animal that opens at that level; otherwise a
        /// default struct with null id.
        /// </summary>
        public static AnimalConfigData GetUnlockedAnimal(int xpLevel)
        {
            foreach (var pair in ConfigUtils.config.animals)
            {
                if (pair.Value.unlockLevel == xpLevel)
                {
                    return pair.Value;
                }
            }
            return new AnimalConfigData();
        }

        public static bool BuyAnimal(string id)
        {
            Pool pool = Pools.sharedInstance.game;
            AnimalConfigData config = GetAnimalConfig(id);

            // Both checks come before spending, so a failed purchase costs nothing.
            if (!IsAnimalUnlocked(id))
            {
                return false;
            }

            IntVector2 gridPosition;
            if (!Util.CanBuy(config.purchaseCost, ANIMAL_SIZE, out gridPosition))
            {
                return false;
            }

            PlayerUtils.SpendSoftCurrency(config.purchaseCost);
            AnalyticsUtils.SendEconSpendEvent("buy", id, 1, config.purchaseCost);

            // Timers start at 0, so construction time counts from purchase.
            AnimalGridData data = new AnimalGridData();
            data.id = id;
            data.level = 1;
            data.isUnderConstruction = true;
            data.isActive = false;

            CreateAnimalEntity(pool, gridPosition, data);
            GameServices.GetAudioService().PlayEffect(id + "_placed");
            return true;
        }

        public static Entity CreateAnimalEntity(Pool pool, IntVector2 gridPosition, AnimalGridData data)
        {
            Entity gridEntity = pool.gridEntity;

            Entity e = pool.CreateEntity();
            e.AddAnimal(data);
            e.AddGridElement(gridEntity, gridPosition, ANIMAL_SIZE);
            // Position is the world centre of all four covered cells.
            GridUtils.Place(gridEntity, e, gridPosition);
            e.AddPosition(GridUtils.GetWorldCenterOfNodes(gridEntity.gridConfig, gridPosition, ANIMAL_SIZE));
            e.AddPrefab("Animal");
            return e;
        }

        // Live counterpart of InitializeGameSystem.AddAnimal.
        public static void AddTimeForAnimals(Entity e, float seconds)
        {
            AnimalGridData animal = e.animal.data;
            AnimalViewController view = e.view.controller.gameObject.GetComponent<AnimalViewController>();
            float timeDiff = seconds;

            if (animal.isUnderConstruction)
            {
                // With constructionTime 60, timer 50 and 15 seconds, 65 > 60 ends construction;
                // the 5 extra seconds are not kept.
                if (animal.generalTimer + timeDiff > GetAnimalConfig(animal.id).constructionTime)
                {
                    animal.isUnderConstruction = false;
                    animal.generalTimer = 0.0f;
                    view.Ready();
                    view.UpdateVisual();
                }
                else
                {
                    animal.generalTimer += timeDiff;
                    view.UpdateTimer();
                }
            }
            else if (animal.isActive)
            {
                AnimalConfigData config = GetAnimalConfig(animal.id);
                int yieldInterval = config.productInterval[animal.level - 1];
                int activeInterval = config.activeInterval[animal.level - 1];
                int maxYield = config.capacity[animal.level - 1];
                int productAmount = animal.productAmount;

                int productionAmount = 0;
                animal.generalTimer += timeDiff;
                // Only fed time yields: activeInterval 100, timer 90 and 20 seconds make the timer
                // 110 and drop 10 seconds past the limit.
                timeDiff -= Mathf.Max(0f, animal.generalTimer - activeInterval);

                if (timeDiff > yieldInterval)
                {
                    // The cast truncates before integer division: 70.5 seconds with interval 30
                    // gives 2 units and 10.5 left.
                    productionAmount = (int)timeDiff / yieldInterval;
                    timeDiff = timeDiff - productionAmount * yieldInterval;
                }

                if (animal.productTimer + timeDiff > yieldInterval)
                {
                    // The remainder joins productTimer; 25 plus 10.5 crosses 30, adds one unit and
                    // keeps 5.5.
                    animal.productTimer += timeDiff - yieldInterval;
                    productionAmount++;
                }
                else
                {
                    animal.productTimer += timeDiff;
                }
                if (productionAmount > 0)
                {
                    // Stock is capped at this level's capacity; units beyond it are lost.
                    animal.productAmount = Mathf.Clamp(animal.productAmount + productionAmount, 0, maxYield);
                }

                // The fed period has ended: the animal goes idle with timers cleared and must be
                // fed again.
                if (animal.generalTimer > activeInterval)
                {
                    animal.isActive = false;
                    animal.generalTimer = 0.0f;
                    animal.productTimer = 0.0f;
                    view.UpdateVisual();
                }
                else if (animal.productAmount != productAmount)
                {
                    view.UpdateVisual();
                }
            }

            if (UiUtils.Animal.GetCurrentAnimal() == e)
            {
                UiUtils.Animal.UpdateInfoPanel();
            }
        }

        public static void FeedAnimal(Entity e)
        {
            AnimalGridData data = e.animal.data;
            AnimalConfigData config = GetAnimalConfig(data.id);
            int feedCost = config.feedCost[data.level - 1];

            // Only built, idle animals can be fed.
            if (data.isUnderConstruction || data.isActive)
            {
                return;
            }

            if (ProductUtils.GetNumberOfProduct(config.animalFeed) < feedCost)
            {
                UiUtils.ShowCustomPopup("Info", "not enough " + config.animalFeed + "!", string.Empty, null, "okay", () => { Main.GetInstance().menuManager.Pop(); }, 500f, true);
                return;
            }

            // Feed is spent at once and both timers restart.
            ProductUtils.AddRemoveProduct(config.animalFeed, -feedCost);
            data.isActive = true;
            data.generalTimer = 0f;
            data.productTimer = 0f;

            e.view.controller.gameObject.GetComponent<AnimalViewController>().UpdateVisual();
        }

        public static void AccelerateAnimal(Entity e)
        {
            AnimalGridData data = e.animal.data;
            AnimalViewController view = e.view.controller.gameObject.GetComponent<AnimalViewController>();

            // Finishes construction, or fills an active animal's stock; an idle animal only gets a
            // visual refresh.
            if (data.isUnderConstruction)
            {
                data.isUnderConstruction = false;
                data.generalTimer = 0f;
                view.Ready();
            }
            else if (data.isActive)
            {
                data.productAmount = GetAnimalConfig(data.id).capacity[data.level - 1];
                data.productTimer = 0f;
            }
            view.UpdateVisual();
        }

        public static void CollectProducts(Entity e)
        {
            AnimalGridData data = e.animal.data;
            if (data.productAmount <= 0)
            {
                return;
            }

            string productId = GetAnimalConfig(data.id).productId;
            // Moves the whole stock to inventory, plays the effect, then zeroes the count.
            ProductUtils.AddRemoveProduct(productId, data.productAmount);
            AnimationUtils.CreateHarvestEffect(e, productId);
            data.productAmount = 0;

            e.view.controller.gameObject.GetComponent<AnimalViewController>().UpdateVisual();
            if (UiUtils.Animal.GetCurrentAnimal() == e)
            {
                UiUtils.Animal.UpdateInfoPanel();
            }
        }

        public static void UpgradeAnimal(Entity e)
        {
            // Per-level arrays are read at level - 1, so the animal now uses the next entries.
            e.animal.data.level++;
            e.view.controller.gameObject.GetComponent<AnimalViewController>().UpdateVisual();
        }

        public static bool IsMergeable(AnimalGridData target, AnimalGridData moving)
        {
            // Two level-2 animals with maxLevel 3 pass; two at level 3 do not.
            return target.id == moving.id && target.level == moving.level &&
                target.level < GetAnimalConfig(target.id).maxLevel &&
                !target.isUnderConstruction && !moving.isUnderConstruction;
        }
    }
}
