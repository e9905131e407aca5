/*
 * Handles buying, placing and selling decorations. Unlocks compare the player's XP level with each
 * config's unlockLevel, and purchases go through Util.CanBuy using the config's grid size. The
 * placed entity carries only the decoration id. Selling credits the config's sellPrice, clears the
 * grid from the element's origin and flags the entity for destruction.
 */
using Entitas;

namespace BrataRen.Farmest
{
    public static class DecorationUtils
    {
        public static DecorationConfigData GetDecorationConfig(string id)
        {
            return ConfigUtils.config.decoration[id];
        }

        public static bool IsDecorationUnlocked(string id)
        {
            return PlayerUtils.game.player.xpLevel >= GetDecorationConfig(id).unlockLevel;
        }

        public static void UpdateDecorationLocks()
        {
            if (UiUtils.Shop.GetCurrentTab().Equals("decoration"))
            {
                UiUtils.Shop.UpdateShopList("decoration");
            }
        }

        public static bool BuyDecoration(string id)
        {
            Pool pool = Pools.sharedInstance.game;
            DecorationConfigData config = GetDecorationConfig(id);

            // The lock check comes first, so a locked decoration shows no gold or room popup.
            if (!IsDecorationUnlocked(id))
            {
                return false;
            }

            IntVector2 gridPosition;
            if (!Util.CanBuy(config.purchaseCost, config.gridSize, out gridPosition))
            {
                return false;
            }

            PlayerUtils.SpendSoftCurrency(config.purchaseCost);
            AnalyticsUtils.SendEconSpendEvent("buy", id, 1, config.purchaseCost);

            DecorationGridData data = new DecorationGridData();
            data.id = id;

            CreateDecorationEntity(pool, gridPosition, data);
            GameServices.GetAudioService().PlayEffect("building_placed");
            return true;
        }

        public static Entity CreateDecorationEntity(Pool pool, IntVector2 gridPosition, DecorationGridData data)
        {
            Entity gridEntity = pool.gridEntity;
            // Unlike buildings, the footprint comes from the decoration's config. The same size is
            // used for the grid element and for the world centre.
            IntVector2 size = GetDecorationConfig(data.id).gridSize;

            Entity e = pool.CreateEntity();
            e.AddDecoration(data);
            e.AddGridElement(gridEntity, gridPosition, size);
            GridUtils.Place(gridEntity, e, gridPosition);
            e.AddPosition(GridUtils.GetWorldCenterOfNodes(gridEntity.gridConfig, gridPosition, size));
            e.AddPrefab("Decoration");
            return e;
        }

        public static void SellDecoration(Entity e)
        {
            DecorationGridData data = e.decoration.data;
            int reward = GetDecorationConfig(data.id).sellPrice;

            PlayerUtils.EarnSoftCurrency(reward);
            AnalyticsUtils.SendEconEarnEvent("sell", data.id, 1, reward);

            // The grid is cleared from the stored origin before the destroy flag is set.
            GridUtils.Remove(e.gridElement.gridEntity, e.gridElement.origin);
            e.IsDestroy(true);
        }
    }
}
