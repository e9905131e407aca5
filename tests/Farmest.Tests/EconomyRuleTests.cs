using System;
using System.Linq;
using BrataRen.Farmest;
using Entitas;
using MenuSystem;
using Xunit;

public class EconomyRuleTests
{
	// OrderBalance: requirement amounts along the expo (to order 20), log (to 63) and linear curves, counted from the
	// order at which the product unlocks, scaled by capacityModifier; recipes and animal products from their input;
	// gold per item, xp per level.
	[Fact]
	public void OrderRequirementsAndRewards()
	{
		using (TestGame game = Economy.Start(3, 0))
		{
			// The amount is for the next order, lastOrderId + 1: amount(4, ...) is order #5.
			Func<int, string, int> amount = (lastOrderId, id) =>
			{
				game.player.orders.lastGivenOrderId = lastOrderId;
				return OrderBalance.GetRequirementItemAmount(id);
			};
			Assert.Equal(3, amount(4, "tomato"));   // #5: 1 + 1.1^5 = 2.6
			Assert.Equal(13, amount(29, "tomato")); // #30: round(1 + 1.1^20) = 8, + 2 ln 10 = 12.6
			Assert.Equal(21, amount(99, "tomato")); // #100: 8 + round(2 ln 43) = 16, + 0.1 * 37 + sin(3000 deg) = 20.57
			Assert.Equal(2, amount(59, "pumpkin")); // pumpkin's #5 (unlocks at 55): 3 * 0.75
			Assert.Equal(4, amount(36, "bread"));   // wheat's #29 (unlocks at 8): 12, three a loaf
			Assert.Equal(4, amount(36, "egg"));     // 12 wheat, fed three at a time
			Assert.Equal(1, amount(8, "bread"));    // 2 wheat: not a loaf, still one

			// 7.5 gold per wheat: 6 * 7.5 = 45, and 3 * 7.5 = 22.5 rounds to 23.
			Assert.Equal(45, OrderBalance.GetRewardGold("wheat", 6));
			Assert.Equal(23, OrderBalance.GetRewardGold("wheat", 3));
			Assert.Equal(7UL, OrderBalance.GetRewardXp());
			game.player.xpLevel = 20;
			Assert.Equal(18UL, OrderBalance.GetRewardXp());
		}
	}

	// OrderProvider: the cooldown is 10 s up to eggplant's unlock order, then by the number of orders on the board
	// (the last past the list); bulk generation stops at ten orders; products join the pool at their order number
	// and the player's level.
	[Fact]
	public void OrderCooldownsAndGeneration()
	{
		using (TestGame game = Economy.Start(3, 0))
		{
			OrdersData orders = game.player.orders;
			OrderProvider provider = GameServices.GetOrders();
			// Order 16 comes before eggplant's unlock, so the cooldown is a flat 10 s whatever the
			// count.
			orders.lastGivenOrderId = 16;
			Assert.Equal(TimeSpan.FromSeconds(10), OrderBalance.GetCooldownForActiveOrdersCount(5));
			orders.lastGivenOrderId = 17;
			// From order 17 the cooldown grows with the board: 1 order 20 s, 5 orders 120 s, 12
			// (past the list) 360 s.
			Assert.Equal(TimeSpan.FromSeconds(20), OrderBalance.GetCooldownForActiveOrdersCount(1));
			Assert.Equal(TimeSpan.FromSeconds(120), OrderBalance.GetCooldownForActiveOrdersCount(5));
			Assert.Equal(TimeSpan.FromSeconds(360), OrderBalance.GetCooldownForActiveOrdersCount(12));

			int count = orders.activeOrders.Count;
			provider.bulkGenerate(3);
			Assert.Equal(count + 3, orders.activeOrders.Count);
			// Three orders move the last given id from 17 to 20.
			Assert.Equal(20, orders.lastGivenOrderId);
			double cooldown = (orders.nextGenerationTime - DateTime.UtcNow).TotalSeconds;
			// The cooldown is that of count + 2 orders, less up to 5 s for the time the test
			// takes.
			Assert.InRange(cooldown, OrderBalance.GetCooldownForActiveOrdersCount(count + 2).TotalSeconds - 5, OrderBalance.GetCooldownForActiveOrdersCount(count + 2).TotalSeconds);
			Assert.All(orders.activeOrders.Skip(count), o => Assert.InRange(o.requirements.Count, 1, 3));
			Assert.All(orders.activeOrders.Skip(count), o => Assert.Equal(o.requirements.Sum(r => OrderBalance.GetRewardGold(r.Key, r.Value)), o.rewardGold));
			provider.bulkGenerate(20);
			// Asking for 20 stops at MaxOrders, and a full board has no cooldown.
			Assert.Equal(OrderProvider.MaxOrders, orders.activeOrders.Count);
			Assert.Null(provider.getCooldownUntilNextOrNull());

			// Order 8 is wheat's unlock order, so order 7 does not have wheat yet.
			orders.lastGivenOrderId = 7;
			Assert.Contains("tomato", provider.getUnlockedItemTypes());
			Assert.DoesNotContain("wheat", provider.getUnlockedItemTypes());
			orders.lastGivenOrderId = 16;
			Assert.Contains("wheat", provider.getUnlockedItemTypes());
			Assert.Contains("eggplant", provider.getUnlockedItemTypes());
			Assert.DoesNotContain("cucumber", provider.getUnlockedItemTypes());
			// At level 3, egg, tomato_juice and pie never join the pool.
			for (int i = 0; i < 20; i++)
				Assert.Empty(provider.getUnlockedItemTypes().Intersect(new[] { "egg", "tomato_juice", "pie" }));
		}
	}

	// Daily challenges: none below dailyChallengesStartLevel; one a day, made on reaching it; completion needs each
	// crop at its level on the board, pays xp and takes those crops, not one of another level (the coins, the
	// crops' count and the expiry: EconomyJobTests.Daily); the reward formulas.
	[Fact]
	public void DailyChallengeRules()
	{
		using (TestGame game = Economy.Start(2, 0))
		{
			DailyChallengeProvider provider = GameServices.GetDailyChallenge();
			// Level 2 is below dailyChallengesStartLevel: no challenge.
			Assert.Null(game.player.dailyChallenge);
			foreach (Entity crop in game.Items(GameMatcher.Crop))
				CropUtils.SellCrop(crop, false);
			// 40 xp is level 2's need: reaching level 3 makes the day's challenge; OkButton closes
			// the level-up menu.
			PlayerUtils.AddXp(40);
			game.Wait(0.1f);
			game.Click("OkButton");
			DailyChallenge challenge = game.player.dailyChallenge;
			Assert.Equal(DateTime.Today, challenge.startDate);
			Assert.Equal(DateTime.Today.AddDays(1), challenge.endDate);
			Assert.InRange(challenge.orders.Count, 1, 2);
			Assert.Equal(challenge.orders.Count, challenge.orders.Select(o => o.type).Distinct().Count());
			Assert.All(challenge.orders, o => Assert.Contains(o.type, new[] { "tomato", "wheat", "eggplant" }));
			Assert.All(challenge.orders, o => Assert.InRange(o.level, 2, 3));
			// A second call on the same day keeps the challenge.
			provider.CreateNewDailyChallenge();
			Assert.Same(challenge, game.player.dailyChallenge);

			ulong xp = game.player.xpAfterCurrentLevel;
			// The right crop at the wrong level does not count and is not taken.
			Entity other = Economy.Plant(game, challenge.orders[0].type, challenge.orders[0].level == 2 ? 3 : 2);
			Assert.False(provider.CanCompleteChallenge());
			provider.CompleteChallenge();
			Assert.False(challenge.isCompleted);
			foreach (DailyChallengeOrder order in challenge.orders)
				Economy.Plant(game, order.type, order.level);
			provider.CompleteChallenge();
			Assert.Same(other, game.Items(GameMatcher.Crop).Single());
			// 10 xp per order.
			Assert.Equal(xp + (ulong)(10 * challenge.orders.Count), game.player.xpAfterCurrentLevel);
			Assert.False(provider.CanCompleteChallenge());
			provider.CreateNewDailyChallenge();
			Assert.Same(challenge, game.player.dailyChallenge);

			challenge.orders = new[] { new DailyChallengeOrder { type = "tomato", level = 3 }, new DailyChallengeOrder { type = "wheat", level = 2 } }.ToList();
			// Tomato at level 3 and wheat at level 2 pay 105 coins and 20 xp, 10 per order.
			Assert.Equal(105, DailyChallengeUtils.GetCoinReward(challenge));
			Assert.Equal(20, DailyChallengeUtils.GetXPReward(challenge));
		}
	}

	// Levels: xpForNextLevel[level] (the last past the table); one big gain climbs several levels and keeps the rest,
	// with one level-up menu and one bonus, those of the level reached; the menu names the level's unlocks; the catalogue
	// and the shop unlock by level (a locked shop item buys nothing); the bonus formula.
	[Fact]
	public void LevelUpThresholdsAndUnlocks()
	{
		using (TestGame game = Economy.Start(1, 0))
		{
			Assert.Equal(20UL, PlayerUtils.xpForNextLevel());
			game.player.xpLevel = 5;
			Assert.Equal(120UL, PlayerUtils.xpForNextLevel());
			game.player.xpLevel = 30;
			Assert.Equal(670UL, PlayerUtils.xpForNextLevel());
			game.player.xpLevel = 10;
			Assert.Equal(320, PlayerUtils.CalculateLevelUpBonusForLevel());
			game.player.xpLevel = 1;

			// 20 + 40 + 60 climbs from level 1 to 4, and 5 xp remain.
			PlayerUtils.AddXp(20 + 40 + 60 + 5);
			game.Wait(0.1f);
			Assert.Equal(4, game.player.xpLevel);
			Assert.Equal(5UL, game.player.xpAfterCurrentLevel);
			Assert.Equal(MenuType.LevelUp, game.activeMenu);
			Assert.Equal("Level 4", game.Ui("levelup.level"));
			Assert.Equal("cucumber seed", game.Ui("levelup.plantname"));
			Assert.Equal(false, game.Ui("levelup.buildingcontainer"));
			Assert.Equal("chicken", game.Ui("levelup.animalname"));
			// Only the bonus of level 4, 40, is paid, not those of levels 2 and 3.
			Assert.Equal("40", game.Ui("levelup.goldamount"));
			Assert.Equal("unlocked", game.Ui("catalogue.item.3.state"));
			Assert.Equal("locked", game.Ui("catalogue.item.4.state"));
			Assert.Equal(5, game.Ui("catalogue.item.4.unlockLevel"));
			game.Click("OkButton");
			Assert.Equal(40, game.player.softCurrency);

			game.Click("ShopButton");
			Assert.Equal("unlocked", game.Ui("shop.popup.list.item.0.state"));
			Assert.Equal("locked", game.Ui("shop.popup.list.item.1.state"));
			Assert.Equal(5, game.Ui("shop.popup.list.item.1.unlockLevel"));
			// A locked shop item: no building and no gold taken.
			game.Click("ShopItemButton", 2);
			Assert.Equal(MenuType.Shop, game.activeMenu);
			Assert.Empty(game.Items(GameMatcher.Building));
			Assert.Equal(40, game.player.softCurrency);
		}
	}

	// Issue 10: orders of every kind, bread included (while the bakery tutorial is to come its order calls
	// MenuManager.PopToRoot), made with the HUD in front and with a menu on top of it: no hang (one would stop the test
	// run), the HUD in front after.
	[Fact]
	public void OrdersWithMenusOpen()
	{
		using (TestGame game = Economy.Start(8, 0))
		{
			// The bakery tutorial is still to come, so a bread order calls MenuManager.PopToRoot.
			ConfigUtils.config.tutorials[5].isCompleted = false;
			// Order 100 is on the linear curve.
			game.player.orders.lastGivenOrderId = 100;
			foreach (string menu in new[] { null, "StorageButton" })
			{
				if (menu != null)
					game.Click(menu);
				foreach (string id in ConfigUtils.config.products.Keys)
					OrderBalance.GetRequirementItemAmount(id);
				// An empty board, so bulkGenerate makes MaxOrders new orders.
				game.player.orders.activeOrders.Clear();
				GameServices.GetOrders().bulkGenerate(OrderProvider.MaxOrders);
				// The wait lets any PopToRoot run before the HUD is checked.
				game.Wait(1f);
				Assert.Equal(MenuType.InGame, game.activeMenu);
				Assert.Equal(OrderProvider.MaxOrders, game.player.orders.activeOrders.Count);
			}
		}
	}
}
