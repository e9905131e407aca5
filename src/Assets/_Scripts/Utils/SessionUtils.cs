/*
 * Collects per-session statistics in two static records: SessionData counters updated from
 * gameplay code such as tile purchases and currency or xp changes, and HarvestData tallies of
 * harvested fruit per crop. InitSessionData and InitHarvestData must run before the matching
 * updates, because the Increase methods dereference sessionData without a null check; HarvestItem
 * and GetBoardSize do tolerate a missing record. Board size starts as a count of bought tiles and
 * is then incremented on each purchase. GetCpmForPlantType derives a yield rate from the crops
 * currently on the board.
 */
using System;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class SessionUtils
    {
        /// <summary>
        /// Static and shared by every caller; InitSessionData replaces it with a new instance
        /// rather than resetting it.
        /// </summary>
        public static SessionData sessionData;
        public static HarvestData harvestData;

        public static void InitSessionData()
        {
            sessionData = new SessionData();
            // Seeded from the tiles already bought on the grid, so IncreaseBoardSize, called from
            // PurchaseTile, adds to that count rather than starting from zero.
            sessionData.boardSize = CalculateBoardSize();
        }

        public static void IncreaseDuration(float value)
        {
            sessionData.duration = sessionData.duration + value;
        }
        public static void IncreaseCompletedOrders()
        {
            sessionData.ordersCompleted++;
        }
        public static void IncreaseMergeCount()
        {
            sessionData.mergeCount++;
        }
        public static void IncreaseLeavesDropped()
        {
            sessionData.leavesDropped++;
        }

        public static void IncreaseLeavesCaught()
        {
            sessionData.leavesCaught++;
        }

        public static void IncreaseL1LeavesMerged()
        {
            sessionData.l1LeavesMerged++;
        }

        public static void IncreaseL2LeavesMerged()
        {
            sessionData.l2LeavesMerged++;
        }

        public static void IncreaseTilesBought()
        {
            sessionData.tilesBought++;
        }
        public static void IncreaseBoardSize()
        {
            sessionData.boardSize++;
        }

        public static void IncreaseCraft()
        {
            sessionData.totalCraft++;
        }

        public static void IncreaseGoldSpent(int value)
        {
            sessionData.goldSpent += value;
        }

        public static void IncreaseGoldEarned(int value)
        {
            sessionData.goldEarned += value;
        }

        public static void IncreaseXpEarned(int value)
        {
            sessionData.xpEarned += value;
        }

        /// <summary>
        /// Integer overload that adds to the same float duration as the float version.
        /// </summary>
        public static void IncreaseDuration(int value)
        {
            sessionData.duration += value;
        }

        public static void SetEndGameType(string str)
        {
            sessionData.endGameType = str;
        }

        /// <summary>
        /// Sums 60 divided by the yield interval for each viewed crop of this id, so a
        /// yieldInterval of 30 at level 2 adds 2 per minute. Level-1 crops add nothing, and the
        /// interval array is indexed by level minus one.
        /// </summary>
        public static float GetCpmForPlantType(string id)
        {
            float cpm = 0f;

            Entitas.Entity[] cropEntities = Entitas.Pools.sharedInstance.game.GetGroup(Entitas.Matcher.AllOf(GameMatcher.Crop, GameMatcher.View)).GetEntities();

            for (int i = 0; i < cropEntities.Length; i++)
            {
                if (cropEntities[i].crop.data.id.Equals(id))
                {
                    int level = cropEntities[i].crop.data.level;
                    if (level != 1)
                    {
                        CropConfigData data = ConfigUtils.config.crops[id];
                        cpm += (60f / data.yieldInterval[level - 1]);
                    }
                }
            }

            return cpm;
        }

        /// <summary>
        /// Counts bought tiles across the configured grid size, and returns 0 when the pool has no
        /// grid yet.
        /// </summary>
        public static int CalculateBoardSize()
        {
            int boardSize = 0;
            if (Entitas.Pools.sharedInstance.game.hasGrid)
            {
                GridComponent grid = Entitas.Pools.sharedInstance.game.gridEntity.grid;
                IntVector2 gridSize = Entitas.Pools.sharedInstance.game.gridEntity.gridConfig.gridSize;
                for (int x = 0; x < gridSize.x; x++)
                {
                    for (int y = 0; y < gridSize.y; y++)
                    {
                        if (grid.tiles[x, y].tile.data.isBought)
                        {
                            boardSize++;
                        }
                    }
                }
            }

            return boardSize;
        }

        /// <summary>
        /// Returns 1 rather than 0 when no session has started.
        /// </summary>
        public static int GetBoardSize()
        {
            if (sessionData == null)
            {
                return 1;
            }
            else
            {
                return sessionData.boardSize;
            }
        }

        public static void InitHarvestData()
        {
            harvestData = new HarvestData();
        }

        /// <summary>
        /// Returns at once when InitHarvestData has not run. Ids outside the switch get no per-crop
        /// tally but still add to ripeness and plantCount.
        /// </summary>
        public static void HarvestItem(Entitas.Entity entity)
        {
            if (harvestData == null)
            {
                return;
            }

            int fruitAmount = entity.crop.data.fruitAmount;
            switch (entity.crop.data.id)
            {
                case "tomato":
                    harvestData.tomatoAmount += fruitAmount;
                    break;
                case "wheat":
                    harvestData.wheatAmount += fruitAmount;
                    break;
                case "eggplant":
                    harvestData.eggplantAmount += fruitAmount;
                    break;
                case "cucumber":
                    harvestData.cucumberAmount += fruitAmount;
                    break;
                case "pepper":
                    harvestData.pepperAmount += fruitAmount;
                    break;
                case "pumpkin":
                    harvestData.pumpkinAmount += fruitAmount;
                    break;
                case "grape":
                    harvestData.grapeAmount += fruitAmount;
                    break;
                case "carrot":
                    harvestData.carrotAmount += fruitAmount;
                    break;
                case "blueberry":
                    harvestData.blueberryAmount += fruitAmount;
                    break;
                case "cabbage":
                    harvestData.cabbageAmount += fruitAmount;
                    break;
                case "corn":
                    harvestData.cornAmount += fruitAmount;
                    break;
                case "potato":
                    harvestData.potatoAmount += fruitAmount;
                    break;
                case "strawberry":
                    harvestData.strawberryAmount += fruitAmount;
                    break;
                case "watermelon":
                    harvestData.watermelonAmount += fruitAmount;
                    break;
            }

            CropConfigData config = CropUtils.GetCropConfig(entity.crop.data.id);
            // Capacity is indexed by level minus one, and ripeness adds the harvested fraction of
            // capacity, so 3 fruit against a capacity of 4 adds 0.75.
            int capacity = config.capacity[entity.crop.data.level - 1];
            harvestData.ripeness += (float)fruitAmount / (float)capacity;
            harvestData.plantCount++;
        }
    }

    /// <summary>
    /// Plain counters with zero defaults; InitSessionData creates a new instance for each session.
    /// </summary>
    public class SessionData
    {
        public float duration = 0;
        public int ordersCompleted = 0;
        public int mergeCount = 0;
        public int goldSpent = 0;
        public int goldEarned = 0;
        public int xpEarned = 0;
        public int boardSize = 0;
        public int tilesBought = 0;
        public int leavesDropped = 0;
        public int leavesCaught = 0;
        public int l1LeavesMerged = 0;
        public int l2LeavesMerged = 0;
        public int totalCraft = 0;
        public string endGameType = "endg";
        public bool canResumeFromBackground = false;
    }

    /// <summary>
    /// One counter for each crop id that HarvestItem handles, plus the summed ripeness fractions
    /// and the number of harvests counted.
    /// </summary>
    public class HarvestData
    {
        public int tomatoAmount=0;
        public int wheatAmount = 0;
        public int eggplantAmount = 0;
        public int cucumberAmount = 0;
        public int pepperAmount = 0;
        public int pumpkinAmount = 0;
        public int grapeAmount = 0;
        public int carrotAmount = 0;
        public int blueberryAmount = 0;
        public int cabbageAmount = 0;
        public int cornAmount = 0;
        public int potatoAmount = 0;
        public int strawberryAmount = 0;
        public int watermelonAmount = 0;
        public float ripeness = 0f;
        public int plantCount = 0;
    }
}
