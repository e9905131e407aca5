/*
 * Manages the player's persistent progress held in GameData: experience and level-ups, soft
 * currency, saving and loading through the game database as JSON, and lookups of which crops the
 * player can use. The player data is fetched from the Context on each access. AddXp drives
 * LevelUp, which refreshes crop, building and decoration locks and opens the level-up menu. Save
 * copies live boost timers and tutorial flags into the player record before writing it.
 */
using BrataRen.Framework.Context;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Farmest
{
    public class PlayerUtils
    {
        public static GameData game
        {
            get
            {
                return Context.GetInstance().GetData("game_context", "game_data") as GameData;
            }
        }
        /// <summary>
        /// The threshold is read from the config array at the current level's index; levels past
        /// the end reuse the last entry, so with five entries level 7 needs the value at index 4.
        /// </summary>
        public static ulong xpForNextLevel()
        {
            int currentLevel = game.player.xpLevel;

            float[] xpPerLevel = ConfigUtils.config.orders.xpForNextLevel;
            if(currentLevel >= xpPerLevel.Length)
            {
                return (ulong)Mathf.RoundToInt(xpPerLevel[xpPerLevel.Length -1]);
            }
            return (ulong)Mathf.RoundToInt(xpPerLevel[currentLevel]);
        }

        public static PlayerData Load()
        {
            string json = GameServices.GetDB().GetString("player", null);
            bool didMigrateToV2 = GameServices.GetDB().GetBool("didPlayerDataMigrateToV2", false);

            // A missing save and an unset migration flag both give a fresh default player. The
            // flag is set first so that later loads read the saved JSON, but the default player
            // itself is not written here.
            if (string.IsNullOrEmpty(json) || (!didMigrateToV2))
            {
                Debug.Log("Creating default player");
                GameServices.GetDB().SetBool("didPlayerDataMigrateToV2", true, true);
                return PlayerFactory.CreateDefault();
            }

            PlayerData data = JsonConvert.DeserializeObject<PlayerData>(json);
            Debug.Log("Loaded player: " + json);

            return data;
        }

        public static void Save()
        {
            // Live boost timers exist only as pool singletons, so they are copied into player data
            // before serializing, or set to zero when the boost is inactive.
            if(Entitas.Pools.sharedInstance.game.hasHarvestAccelerate)
                game.player.harvestAccelerateTimer = Entitas.Pools.sharedInstance.game.harvestAccelerate.timer;
            else
                game.player.harvestAccelerateTimer = 0;

            if(Entitas.Pools.sharedInstance.game.hasSeedBoost)
                game.player.seedBoostTimer = Entitas.Pools.sharedInstance.game.seedBoost.timer;
            else
                game.player.seedBoostTimer = 0;

            if(game.player.tutorialData == null)
                game.player.tutorialData = new Dictionary<string, bool>();
            // Completion flags from config overwrite existing entries or add new ones, keyed by
            // tutorial id.
            foreach(var tutorial in ConfigUtils.config.tutorials)
            {
                if(game.player.tutorialData.ContainsKey(tutorial.id))
                    game.player.tutorialData[tutorial.id] = tutorial.isCompleted;
                else
                    game.player.tutorialData.Add(tutorial.id, tutorial.isCompleted);
            }

            string json = JsonConvert.SerializeObject(game.player);

            Debug.Log("Saving player json: " + json);
            GameServices.GetDB().SetString("player", json, true);
        }

        public static void AddXp(ulong amount)
        {
            SessionUtils.IncreaseXpEarned((int)amount);
            game.player.xpAfterCurrentLevel += amount;
            if (game.player.xpLevel == 0)
            {
                game.player.xpLevel = 1;
            }
            // Loops so that one large gain can raise several levels. The current threshold is
            // subtracted before LevelUp increments the level, so each pass uses the next level's
            // threshold. For example, at level 1 with thresholds of 10 for level 1 and 20 for
            // level 2, a total of 35 leaves 5 at level 3, provided level 3 needs more than 5.
            while (game.player.xpAfterCurrentLevel >= xpForNextLevel())
            {
                GameServices.GetAudioService().PlayEffect("levelup", 1.0f, 1.0f, false);
                game.player.xpAfterCurrentLevel -= xpForNextLevel();
                LevelUp();
            }
            UiUtils.Player.UpdateXp();
            Debug.Log("[PlayerUtils] xpAfterCurrentLevel: " + game.player.xpAfterCurrentLevel);
        }
        public static void LevelUp()
        {
            game.player.xpLevel++;
            CropUtils.UpdateCropLocks();
            BuildingUtils.UpdateBuildingLocks();
            DecorationUtils.UpdateDecorationLocks();
            Debug.Log("[PlayerUtils] Level up: " + game.player.xpLevel);
            Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.LevelUp);
            UiUtils.UpdateLevelUpInfoPanel();
            GameServices.GetDailyChallenge().CreateNewDailyChallenge();
        }

        public static void EarnSoftCurrency(int amount)
        {
            SessionUtils.IncreaseGoldEarned(amount);
            game.player.softCurrency += amount;
            UiUtils.Player.UpdateGold();
        }

        /// <summary>
        /// No balance check is made here; PurchaseTile compares the price with softCurrency before
        /// calling.
        /// </summary>
        public static void SpendSoftCurrency(int amount)
        {
            SessionUtils.IncreaseGoldSpent(amount);
            game.player.softCurrency -= amount;
            UiUtils.Player.UpdateGold();
        }

        /// <summary>
        /// Evaluates a quadratic in the current level, rounds it and multiplies it by the tomato's
        /// first purchase cost. Level 5 gives 9.67 - 4.5 + 1.84 = 7.01, which rounds to 7.
        /// </summary>
        public static int CalculateLevelUpBonusForLevel()
        {
            float a = 0.38690478f;
            float b = -0.9f;
            float c = 1.8392857f;
            int x = game.player.xpLevel;
            return Mathf.RoundToInt(a * x * x + b * x + c) * ConfigUtils.config.crops["tomato"].purchaseCost[0];
        }

        /// <summary>
        /// Filters every crop id in config through CropUtils.IsCropInStock; the order follows the
        /// dictionary's key enumeration.
        /// </summary>
        public static string[] getUnlockedItemTypes()
        {
            string[] allItemIds = new string[ConfigUtils.config.crops.Keys.Count];
            ConfigUtils.config.crops.Keys.CopyTo(allItemIds, 0);

            List<string> openItemIds = new List<string>();
            for (int i = 0; i < allItemIds.Length; i++)
            {
                if (CropUtils.IsCropInStock(allItemIds[i]))
                {
                    openItemIds.Add(allItemIds[i]);
                }
            }

            string[] arrayResult = new string[openItemIds.Count];
            openItemIds.CopyTo(arrayResult, 0);
            return arrayResult;
        }

        /// <summary>
        /// Picks the unlocked crop with the highest first stock level that is not above the
        /// player's level, starting from tomato at level 1. The strict greater-than keeps the
        /// earlier crop on ties.
        /// </summary>
        public static string getLastUnlockedItemType()
        {
            string result = "tomato";
            int resultXpLevel = 1;

            string[] allItemIds = getUnlockedItemTypes();

            for (int i = 0; i < allItemIds.Length; i++)
            {
                int dataItemXpLevel = ConfigUtils.config.crops[allItemIds[i]].stockLevel[0];

                if (game.player.xpLevel >= dataItemXpLevel && dataItemXpLevel > resultXpLevel)
                {
                    result = allItemIds[i];
                    resultXpLevel = dataItemXpLevel;
                }
            }

            return result;
        }

        public static void MigratePermanentHarvestBoost()
        {
            // Acts only while the multiplier is still 1, so running it again after the change does
            // nothing.
            if (game.player.hasPermanentHarvestBoost && game.player.permanentHarvestMultiplier == 1)
            {
                game.player.permanentHarvestMultiplier = 2;
                UiUtils.UpdateContext();
            }
        }
    }
}
