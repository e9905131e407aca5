/*
 * Records in-app purchases as PlayerPrefsDB flags named by product id and applies each product's
 * effect to the running game. BuyProduct grants one product and RestorePurchases grants a list;
 * both go through Grant and save the player once afterwards. Grant writes the flag before its
 * switch, so the has* properties also report ids with no case of their own, such as the starter
 * and booster packs.
 */
using BrataRen.Farmest;
using BrataRen.Framework.Services.DBService;
using UnityEngine;

namespace BrataRen.Framework.Services.StoreSystem
{
    // The game calls BuyProduct only from the success callback of IStore.PurchaseProductWithID.
    public class StoreManager
    {
        private const string REMOVE_ADS = "farmest_removeads";
        private const string STARTER_PACK = "farmest_starterpack";
        private const string BOOSTER_PACK = "farmest_boosterpack";
        private const string PERMANENT_SEED_BOOST = "farmest_permanentseedboost";
        private const string PERMANENT_HARVEST_BOOST = "farmest_permanentharvestboost";
        private const string PERMANENT_HARVEST_BOOST_TIER2 = "farmest_permanentharvestboost_tier2";

        private readonly PlayerPrefsDB db;

        public StoreManager(PlayerPrefsDB db)
        {
            this.db = db;
        }

        public bool hasRemoveAds { get { return db.GetBool(REMOVE_ADS, false); } }
        public bool hasStarterPack { get { return db.GetBool(STARTER_PACK, false); } }
        public bool hasBoosterPack { get { return db.GetBool(BOOSTER_PACK, false); } }

        public void BuyProduct(string productId)
        {
            Grant(productId);
            PlayerUtils.Save();
        }

        /// <summary>
        /// Restoring a product that is already granted repeats its grant and leaves the flags and
        /// multipliers as they were.
        /// </summary>
        public void RestorePurchases(Product[] products)
        {
            foreach (Product product in products)
            {
                Grant(product.id);
            }
            PlayerUtils.Save();
        }

        private void Grant(string productId)
        {
            Debug.Log("[StoreManager] Granting " + productId);
            db.SetBool(productId, true, true);

            PlayerData player = PlayerUtils.game.player;
            switch (productId)
            {
                case REMOVE_ADS:
                    AdNetwork.HideBanner();
                    break;
                case PERMANENT_SEED_BOOST:
                    player.hasPermanentSeedBoost = true;
                    Entitas.Pools.sharedInstance.game.ReplaceSeedBoost(-1);
                    UiUtils.UpdateSeedBoost();
                    break;
                case PERMANENT_HARVEST_BOOST:
                    // Tier one only raises the multiplier to 2, while tier two sets 4 outright.
                    // For example, restoring [tier2, tier1] gives 4, then leaves it at 4.
                    if (player.permanentHarvestMultiplier < 2)
                    {
                        player.permanentHarvestMultiplier = 2;
                    }
                    UiUtils.UpdateHarvestAccelerate();
                    break;
                case PERMANENT_HARVEST_BOOST_TIER2:
                    player.permanentHarvestMultiplier = 4;
                    UiUtils.UpdateHarvestAccelerate();
                    break;
            }
        }
    }
}
