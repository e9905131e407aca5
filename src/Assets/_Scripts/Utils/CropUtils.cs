/*
 * Static helpers that run the crop side of the game on the shared Entitas game pool, the loaded
 * config (ConfigUtils.config) and the player record (PlayerUtils.game.player). Buying places a new
 * crop entity on a random empty grid tile, and CreateCropEntity records the discovered level in
 * the player data. Upgrades, merges, yields, harvests, acceleration and selling change the crop
 * data and then refresh the view when the entity has one. Unidentified crops grow in level until
 * they pass the configured maximum, and are then swapped for a random unlocked level-1 crop on the
 * same tile. Per-level config arrays are indexed by level - 1.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class CropUtils
    {
        private const string UNIDENTIFIED_ID = "unidentified";

        public static CropConfigData GetCropConfig(string id)
        {
            // The crops config is keyed by crop id.
            return ConfigUtils.config.crops[id];
        }

        public static bool IsCropInStock(string id)
        {
            // stockLevel[0] is the XP level from which the crop can be bought; for example, with
            // stockLevel[0] = 3, a level-2 player gets false.
            return PlayerUtils.game.player.xpLevel >= GetCropConfig(id).stockLevel[0];
        }

        public static int GetDiscoveredLevel(string id)
        {
            CropPlayerData cropPlayerData;
            // A crop with no player record counts as discovered up to level 0.
            if (PlayerUtils.game.player.crops.TryGetValue(id, out cropPlayerData))
            {
                return cropPlayerData.discoveredLevel;
            }
            return 0;
        }

        public static CropConfigData GetUnlockedCrop(int xpLevel)
        {
            foreach (var pair in ConfigUtils.config.crops)
            {
                // Only an exact match counts, so a crop is reported on the one level where it
                // becomes buyable; if several match, the first in enumeration order wins.
                if (pair.Value.stockLevel[0] == xpLevel)
                {
                    return pair.Value;
                }
            }
            // With no match, an empty config is returned instead of null.
            return new CropConfigData();
        }

        public static Entity GetCrop(string type, int level)
        {
            foreach (Entity e in Pools.sharedInstance.game.GetGroup(GameMatcher.Crop).GetEntities())
            {
                // Destroyed entities can still be in the group, so they are skipped.
                if (!e.isDestroy && e.crop.data.id == type && e.crop.data.level == level)
                {
                    return e;
                }
            }
            return null;
        }

        public static void UpdateCropLocks()
        {
            UiUtils.Crop.UpdateCropCatalogue();
        }

        // Seeds bought while the seed boost runs grow two levels at once.
        public static void BuyCrop(string id, int level, bool spendGold)
        {
            Pool pool = Pools.sharedInstance.game;

            // Out of stock ends the purchase silently, with no popup.
            if (!IsCropInStock(id))
            {
                return;
            }

            // Level 1 costs purchaseCost[0].
            int price = GetCropConfig(id).purchaseCost[level - 1];
            // A free purchase (spendGold false) skips the gold check and the charge, but still
            // needs a free tile.
            if (spendGold && PlayerUtils.game.player.softCurrency < price)
            {
                UiUtils.ShowCustomPopup("Info", "not enough gold!", string.Empty, null, "okay", () => { Main.GetInstance().menuManager.Pop(); }, 500f, true);
                return;
            }

            // The tile check comes before the charge, so no gold is spent when there is nowhere to
            // plant.
            if (!GridUtils.HasEmptyTile(pool.gridEntity))
            {
                UiUtils.ShowCustomPopup("Info", "no free tile!", string.Empty, null, "okay", () => { Main.GetInstance().menuManager.Pop(); }, 500f, true);
                return;
            }

            if (spendGold)
            {
                PlayerUtils.SpendSoftCurrency(price);
                AnalyticsUtils.SendEconSpendEvent("buy", id, level, price);
            }

            CropGridData data = new CropGridData();
            data.id = id;
            data.level = level;
            data.timer = 0f;
            data.fruitAmount = 0;
            // The seed boost is copied at purchase time; AccelerateCrop later reads this copy to
            // decide how many levels a seed grows.
            data.hasSeedBoost = pool.hasSeedBoost;

            CreateCropEntity(pool, GridUtils.GetRandomEmptyTileFrom(pool.gridEntity), data);
            GameServices.GetAudioService().PlayEffect("cropplanted");
        }

        public static Entity CreateCropEntity(Pool pool, IntVector2 gridPosition, CropGridData data)
        {
            Entity gridEntity = pool.gridEntity;
            IntVector2 size = IntVector2.one;

            Entity e = pool.CreateEntity();
            e.AddCrop(data);
            // The unidentified-seed flag is set only on level-1 crops.
            e.IsUnidentifiedSeed(data.isUnidentifiedSeed && data.level == 1);
            e.AddGridElement(gridEntity, gridPosition, size);
            GridUtils.Place(gridEntity, e, gridPosition);
            // The entity's world position is the centre of its single grid node.
            e.AddPosition(GridUtils.GetWorldCenterOfNodes(gridEntity.gridConfig, gridPosition, size));
            e.AddPrefab("Crop");

            // The discovery result is not used here, so planting never shows the discovery popup.
            DiscoverLevel(data.id, data.level);
            return e;
        }

        public static UnidentifiedCropData CreateUnidentifiedCropData(int level)
        {
            UnidentifiedCropData data = new UnidentifiedCropData();
            // Every unidentified crop shares this id, so merging them depends only on level.
            data.id = UNIDENTIFIED_ID;
            data.level = level;
            return data;
        }

        public static Entity CreateUnidentifiedCropEntity(Pool pool, IntVector2 gridPosition, UnidentifiedCropData data, bool isVisible)
        {
            Entity gridEntity = pool.gridEntity;
            IntVector2 size = IntVector2.one;

            Entity e = pool.CreateEntity();
            e.AddUnidentifiedCrop(data, isVisible);
            e.AddGridElement(gridEntity, gridPosition, size);
            GridUtils.Place(gridEntity, e, gridPosition);
            e.AddPosition(GridUtils.GetWorldCenterOfNodes(gridEntity.gridConfig, gridPosition, size));
            e.AddPrefab("UnidentifiedCrop");
            return e;
        }

        public static void UpgradeCrop(Entity e, int levels)
        {
            // Unidentified crops follow their own upgrade rules.
            if (e.hasUnidentifiedCrop)
            {
                UpgradeUnidentifiedCrop(e, levels);
                return;
            }

            CropGridData data = e.crop.data;
            data.level += levels;
            data.timer = 0f;
            // An upgraded crop is no longer an unidentified seed, so both the data and the entity
            // flag are cleared.
            data.isUnidentifiedSeed = false;
            e.IsUnidentifiedSeed(false);

            // The popup and the event come only on the first time a level is reached. For example,
            // with level 3 already discovered, reaching 3 shows nothing, while reaching 4 shows
            // plantNames[3].
            if (DiscoverLevel(data.id, data.level))
            {
                AnalyticsUtils.SendDiscoverEvent(data.id, data.level);
                UiUtils.ShowItemDiscoveredPopup(GetCropConfig(data.id).plantNames[data.level - 1], CropVisualFactory.Instance.GetCropImage(data.id, data.level));
            }

            if (e.hasView)
            {
                CropViewController view = e.view.controller.gameObject.GetComponent<CropViewController>();
                view.UpdateVisual();
                view.UpgradeAnimation();
            }
        }

        static void UpgradeUnidentifiedCrop(Entity e, int levels)
        {
            UnidentifiedCropData data = e.unidentifiedCrop.data;
            // Merges are counted by the level before the upgrade, and only for levels 1 and 2.
            if (data.level == 1)
            {
                SessionUtils.IncreaseL1LeavesMerged();
            }
            else if (data.level == 2)
            {
                SessionUtils.IncreaseL2LeavesMerged();
            }

            int level = data.level + levels;
            // For example, with maxLevel 3, level 2 + 1 stays an unidentified crop at level 3,
            // while level 3 + 1 becomes a crop.
            if (level <= ConfigUtils.config.unidentifiedCrop.maxLevel)
            {
                data.level = level;
                if (e.hasView)
                {
                    UnidentifiedCropViewController view = e.view.controller.gameObject.GetComponent<UnidentifiedCropViewController>();
                    view.UpdateVisual();
                    view.UpgradeAnimation();
                }
                return;
            }

            Entity gridEntity = e.gridElement.gridEntity;
            IntVector2 gridPosition = e.gridElement.origin;
            // The tile is freed and the old entity flagged for destruction before a new crop is
            // created on the same position.
            GridUtils.Remove(gridEntity, gridPosition);
            e.IsDestroy(true);

            string[] cropIds = PlayerUtils.getUnlockedItemTypes();
            CropGridData cropData = new CropGridData();
            // Random.Range with int bounds excludes the upper bound, so any unlocked type can be
            // picked.
            cropData.id = cropIds[Random.Range(0, cropIds.Length)];
            cropData.level = 1;
            cropData.timer = 0f;
            cropData.fruitAmount = 0;
            // Combined with level 1, this makes CreateCropEntity flag the new crop as an
            // unidentified seed.
            cropData.isUnidentifiedSeed = true;

            CreateCropEntity(Pools.sharedInstance.game, gridPosition, cropData);
        }

        public static void CompleteYieldForCrop(Entity e)
        {
            CropGridData data = e.crop.data;
            CropConfigData config = GetCropConfig(data.id);

            // The new yield is added and the total capped at capacity; for example, 4 fruits +
            // yield 3 with capacity 6 gives 6.
            data.fruitAmount = Mathf.Clamp(data.fruitAmount + config.yield[data.level - 1], 0, config.capacity[data.level - 1]);
            data.timer = 0f;

            UpdateView(e);
        }

        public static void HarvestCrop(Entity e)
        {
            CropGridData data = e.crop.data;
            // A harvest with no fruit does nothing, not even a view update.
            if (data.fruitAmount <= 0)
            {
                return;
            }

            // This runs while fruitAmount still holds the harvested amount, which is cleared only
            // afterwards.
            SessionUtils.HarvestItem(e);
            ProductUtils.AddRemoveProduct(data.id, data.fruitAmount);
            AnimationUtils.CreateHarvestEffect(e, data.id);
            data.fruitAmount = 0;

            UpdateView(e);
            if (UiUtils.Crop.GetCurrentCrop() == e)
            {
                UiUtils.Crop.UpdateItemInfoPanel();
            }
        }

        public static void AccelerateCrop(Entity e)
        {
            CropGridData data = e.crop.data;
            // The last value is the fill fraction before acceleration; for example, 3 of capacity
            // 6 gives 0.5.
            AnalyticsUtils.SendAccelerateEvent(data.id, data.level, 0, (float)data.fruitAmount / GetCropConfig(data.id).capacity[data.level - 1]);

            // A level-1 crop is first upgraded (two levels with the seed boost), so the fill below
            // uses the new level's capacity; for example, level 1 with the boost becomes level 3
            // and is filled to capacity[2].
            if (data.level == 1)
            {
                UpgradeCrop(e, data.hasSeedBoost ? 2 : 1);
            }
            data.fruitAmount = GetCropConfig(data.id).capacity[data.level - 1];
            data.timer = 0f;

            UpdateView(e);
            if (UiUtils.Crop.GetCurrentCrop() == e)
            {
                UiUtils.Crop.UpdateItemInfoPanel();
                UiUtils.Crop.UpdateItemInfoPanelTimer();
            }
        }

        public static void SellCrop(Entity e, bool payReward)
        {
            CropGridData data = e.crop.data;
            if (payReward)
            {
                // Without payReward the crop is only removed from the grid and destroyed.
                int reward = GetCropConfig(data.id).sellReward[data.level - 1];
                PlayerUtils.EarnSoftCurrency(reward);
                AnalyticsUtils.SendEconEarnEvent("sell", data.id, data.level, reward);
            }

            GridUtils.Remove(e.gridElement.gridEntity, e.gridElement.origin);
            e.IsDestroy(true);
        }

        public static float GetLongestRemainingFillTime()
        {
            float longest = 0f;
            foreach (Entity e in Pools.sharedInstance.game.GetGroup(GameMatcher.Crop).GetEntities())
            {
                CropGridData data = e.crop.data;
                CropConfigData config = GetCropConfig(data.id);
                int index = data.level - 1;

                float remaining;
                // A level-1 crop counts the time left in its current interval.
                if (data.level == 1)
                {
                    remaining = config.yieldInterval[index] - data.timer;
                }
                else
                {
                    int missing = config.capacity[index] - data.fruitAmount;
                    // Crops already at capacity need no time.
                    if (missing <= 0)
                    {
                        continue;
                    }
                    // Whole yields are needed: capacity 10, 4 fruits, yield 3, interval 60 and
                    // timer 20 give ceil(6 / 3) * 60 - 20 = 100.
                    remaining = Mathf.Ceil((float)missing / config.yield[index]) * config.yieldInterval[index] - data.timer;
                }
                longest = Mathf.Max(longest, remaining);
            }
            // With permanentTimeBoost 2, 100 becomes 50. With no crop needing time, the result is
            // 0.
            return longest / PlayerUtils.game.player.permanentTimeBoost;
        }

        public static bool IsMergeable(CropGridData target, CropGridData moving)
        {
            // Level-1 crops never merge, and neither do crops at maxLevel; with maxLevel 5, two
            // level-4 crops merge but two level-5 crops do not.
            return target.id == moving.id && target.level == moving.level &&
                target.level > 1 && target.level < GetCropConfig(target.id).maxLevel;
        }

        public static bool IsMergeable(UnidentifiedCropData target, UnidentifiedCropData moving)
        {
            // Unlike crops, unidentified crops at maxLevel still merge, and
            // UpgradeUnidentifiedCrop then turns the result into a crop.
            return target.id == moving.id && target.level == moving.level &&
                target.level <= ConfigUtils.config.unidentifiedCrop.maxLevel;
        }

        static bool DiscoverLevel(string id, int level)
        {
            // Gives true only when the level is higher than the one stored; on the first discovery
            // of a crop, its player record is created first.
            if (level <= GetDiscoveredLevel(id))
            {
                return false;
            }

            CropPlayerData cropPlayerData;
            if (!PlayerUtils.game.player.crops.TryGetValue(id, out cropPlayerData))
            {
                cropPlayerData = new CropPlayerData();
                PlayerUtils.game.player.crops.Add(id, cropPlayerData);
            }
            cropPlayerData.discoveredLevel = level;
            return true;
        }

        static void UpdateView(Entity e)
        {
            // Entities without a view are skipped; only the visual is refreshed, with no
            // animation.
            if (e.hasView)
            {
                e.view.controller.gameObject.GetComponent<CropViewController>().UpdateVisual();
            }
        }
    }
}
