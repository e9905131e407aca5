using System;
using System.Linq;
using BrataRen.Farmest;
using Entitas;
using MenuSystem;
using Xunit;

// What the economy tests share.
static class Economy
{
	// A veteran game with the HUD in front (the starter-pack offer a level-3 player gets on the second start is closed)
	// and no order due for an hour, so that the board changes only when a test says so.
	public static TestGame Start(int level, int gold)
	{
		TestGame game = TestGame.Veteran(level, gold);
		if (game.activeMenu == MenuType.StarterPack)
			game.Click("CloseButton");
		game.player.orders.nextGenerationTime = DateTime.UtcNow.AddHours(1);
		Assert.Equal(MenuType.InGame, game.activeMenu);
		return game;
	}

	public static Entity Plant(TestGame game, string id, int level)
	{
		// A bought, empty cell, so the crop lands on the board; the entity is returned for
		// identity checks.
		IntVector2 cell = game.EmptyBoughtCell();
		return game.Crop(cell.x, cell.y, id, level);
	}
}

public class EconomyJobTests
{
	// Job 4: a catalogue item buys a seed onto an empty bought tile; short gold, then a full farm, are refused with a popup.
	[Fact]
	public void BuySeeds()
	{
		using (TestGame game = Economy.Start(1, 15))
		{
			game.Click("CatalogueItemButton");
			// 15 - 5: one tomato seed costs 10 gold.
			Assert.Equal(5, game.player.softCurrency);
			// The bought seed is the only level-1 crop; the veteran board's other crops are of
			// other levels.
			Entity seed = game.Items(GameMatcher.Crop).Single(c => c.crop.data.level == 1);
			Assert.Equal("tomato", seed.crop.data.id);
			IntVector2 at = seed.gridElement.origin;
			Assert.True(game.pool.gridEntity.grid.tiles[at.x, at.y].tile.data.isBought);
			Assert.Same(seed, game.ItemAt(at.x, at.y));

			// 5 gold is short of the 10 a seed costs: a popup, and no gold is taken.
			game.Click("CatalogueItemButton");
			Assert.Equal(MenuType.CustomPopup, game.activeMenu);
			Assert.Equal("not enough gold!", game.Ui("custompopup.text"));
			Assert.Equal(5, game.player.softCurrency);
			// Three crops: the two on the veteran board plus the one bought.
			Assert.Equal(3, game.Items(GameMatcher.Crop).Length);
			game.Click("Button2");
			Assert.Equal(MenuType.InGame, game.activeMenu);

			// 5 + 100 = 105 gold, enough for six more seeds at 10 each.
			PlayerUtils.EarnSoftCurrency(100);
			for (int i = 0; i < 6; i++)
				game.Click("CatalogueItemButton");
			// 3 + 6 = 9 crops fill every bought tile, so the next purchase finds none.
			Assert.Equal(9, game.Items(GameMatcher.Crop).Length);
			game.Click("CatalogueItemButton");
			Assert.Equal("no free tile!", game.Ui("custompopup.text"));
			// 105 - 6 * 10 = 45: the refused purchase costs nothing.
			Assert.Equal(45, game.player.softCurrency);
			Assert.Equal(9, game.Items(GameMatcher.Crop).Length);
		}
	}

	// Job 9: an order's xp past the level's need: the level-up menu with the unlocks; closing it pays the bonus.
	[Fact]
	public void LevelUp()
	{
		using (TestGame game = Economy.Start(1, 0))
		{
			OrderData order = game.player.orders.activeOrders[0];
			// The order's products are put in storage so that the tooltip click completes it.
			foreach (var requirement in order.requirements)
				ProductUtils.AddRemoveProduct(requirement.Key, requirement.Value);
			// 18 of the 20 xp level 1 needs, so any order's rewardXp passes the level.
			game.player.xpAfterCurrentLevel = 18;
			game.Click("OrderItemButton");
			game.Click("OrderToolTip");

			Assert.Equal(2, game.player.xpLevel);
			// The surplus carries into level 2: 18 + rewardXp - 20.
			Assert.Equal(18 + order.rewardXp - 20, game.player.xpAfterCurrentLevel);
			Assert.Equal(MenuType.LevelUp, game.activeMenu);
			Assert.Equal("Level 2", game.Ui("levelup.level"));
			Assert.Equal("wheat seed", game.Ui("levelup.plantname"));
			Assert.Equal("20", game.Ui("levelup.goldamount"));
			Assert.Equal("unlocked", game.Ui("catalogue.item.1.state"));
			// The order's gold is paid at once; the level bonus of 20 only when the menu is
			// closed.
			Assert.Equal(order.rewardGold, game.player.softCurrency);

			game.Click("OkButton");
			Assert.Equal(MenuType.InGame, game.activeMenu);
			Assert.Equal(order.rewardGold + 20, game.player.softCurrency);
		}
	}

	// Job 16: item info, sell: the composter takes the crop for its sellReward; an unidentified crop is destroyed for nothing.
	[Fact]
	public void SellOrDestroy()
	{
		using (TestGame game = Economy.Start(3, 0))
		{
			Entity crop = game.ItemAt(4, 4);
			game.Tap(game.Cell(4, 4));
			game.Wait(0.1f);
			Assert.Equal(MenuType.ItemInfo, game.activeMenu);
			Assert.Equal(10, game.Ui("itemInfoPanel.reward"));
			game.Click("SellButton");
			Assert.Equal(MenuType.CustomPopup, game.activeMenu);
			Assert.Contains("+10", (string)game.Ui("custompopup.button2.text"));
			game.Click("Button2");
			Assert.Equal(MenuType.InGame, game.activeMenu);
			Assert.Equal(10, game.player.softCurrency);
			Assert.DoesNotContain(crop, game.Items(GameMatcher.Crop));
			Assert.Null(game.ItemAt(4, 4));

			IntVector2 at = game.EmptyBoughtCell();
			// An unidentified crop is put straight on the board; the wait lets it show before it
			// is tapped.
			CropUtils.CreateUnidentifiedCropEntity(game.pool, at, CropUtils.CreateUnidentifiedCropData(1), true);
			game.Wait(0.1f);
			game.Tap(game.Cell(at.x, at.y));
			game.Wait(0.1f);
			game.Click("SellButton");
			Assert.Equal("Destroy", game.Ui("custompopup.button2.text"));
			game.Click("Button2");
			Assert.Null(game.ItemAt(at.x, at.y));
			// Still the 10 from the first sale: destroying pays nothing.
			Assert.Equal(10, game.player.softCurrency);
		}
	}

	// Job 17: the storage menu lists the stored products with their amounts (basic ones first) and follows changes.
	// (StorageMenu has no sell action: products turn into gold through orders, see Orders.)
	[Fact]
	public void Storage()
	{
		using (TestGame game = Economy.Start(3, 0))
		{
			ProductUtils.AddRemoveProduct("bread", 2);
			ProductUtils.AddRemoveProduct("tomato", 4);
			game.Click("StorageButton");
			Assert.Equal(MenuType.Storage, game.activeMenu);
			// Tomato is listed first though bread was added first: basic products come before
			// recipes.
			Assert.Equal("storage.popup.list.item.0,storage.popup.list.item.1", game.Ui("storage.popup.list.content"));
			Assert.Equal("Tomato", game.Ui("storage.popup.list.item.0.name"));
			Assert.Equal(4, game.Ui("storage.popup.list.item.0.value"));
			Assert.Equal("Bread", game.Ui("storage.popup.list.item.1.name"));
			Assert.Equal(2, game.Ui("storage.popup.list.item.1.value"));

			ProductUtils.AddRemoveProduct("tomato", -4);
			// The tomato row goes once its amount is 0; the bread row keeps index 1.
			Assert.Equal("storage.popup.list.item.1", game.Ui("storage.popup.list.content"));
			game.Click("CloseButton");
			Assert.Equal(MenuType.InGame, game.activeMenu);
		}
	}

	// Job 18: the HUD lists the orders; the tooltip shows one; completing it takes the products and pays gold and xp;
	// a new order comes after the cooldown, three more for a rewarded video.
	[Fact]
	public void Orders()
	{
		using (TestGame game = Economy.Start(3, 0))
		{
			OrdersData orders = game.player.orders;
			int count = orders.activeOrders.Count;
			int completed = orders.completedOrders;
			// The list content joins the row names with commas, so its parts count the orders.
			Assert.Equal(count, game.Ui("order.list.content").ToString().Split(',').Length);
			OrderData order = orders.activeOrders[0];
			foreach (var requirement in order.requirements)
				ProductUtils.AddRemoveProduct(requirement.Key, requirement.Value + 1);
			Assert.Equal("ready", game.Ui("order.list.item.0.state"));

			game.Click("OrderItemButton");
			Assert.True(UnityEngine.Object.FindObjectOfType<InGameMenu>().OrderToolTip.activeInHierarchy);
			Assert.Equal(order.rewardGold, game.Ui("order.tooltip.reward"));
			Assert.Equal("ready", game.Ui("order.tooltip.state"));
			Assert.Contains(CustomerVisualFactory.Instance.GetCustomer(order.customer).name, (string)game.Ui("order.tooltip.text"));
			ulong xp = game.player.xpAfterCurrentLevel;
			game.Click("OrderToolTip");
			Assert.DoesNotContain(order, orders.activeOrders);
			Assert.Equal(count - 1, game.Ui("order.list.content").ToString().Split(',').Length);
			Assert.Equal(completed + 1, orders.completedOrders);
			// The game starts with 0 gold, so the gold is exactly the reward.
			Assert.Equal(order.rewardGold, game.player.softCurrency);
			Assert.Equal(xp + order.rewardXp, game.player.xpAfterCurrentLevel);
			Assert.All(order.requirements.Keys, id => Assert.Equal(1, game.Stored(id)));

			// A generation time in the past: the wait lets the provider add one order and set a
			// new cooldown.
			orders.nextGenerationTime = DateTime.UtcNow.AddSeconds(-1);
			game.Wait(1.1f);
			Assert.Equal(count, orders.activeOrders.Count);
			Assert.True(orders.nextGenerationTime > DateTime.UtcNow);

			Assert.Equal(true, game.Ui("order.rewarded.active"));
			game.Click("OrderRewarded");
			game.Click("RewardedTooltip");
			// The rewarded video counts as shown once and brings three orders.
			Assert.Equal(1, AdNetwork.rewardedShown);
			Assert.Equal(count + 3, orders.activeOrders.Count);
			Assert.Equal(count + 3, game.Ui("order.list.content").ToString().Split(',').Length);
		}
	}

	// Job 19: the day's challenge shows in the HUD and its menu; it completes only with its crops on the board, pays,
	// takes the crops; when it expires a new one replaces it.
	[Fact]
	public void Daily()
	{
		using (TestGame game = Economy.Start(3, 0))
		{
			// An empty board, so the challenge cannot complete before its crops are planted.
			foreach (Entity crop in game.Items(GameMatcher.Crop))
				CropUtils.SellCrop(crop, false);
			DailyChallenge challenge = game.player.dailyChallenge;
			Assert.Equal(DateTime.Today, challenge.startDate);
			InGameMenu hud = UnityEngine.Object.FindObjectOfType<InGameMenu>();
			Assert.True(hud.DailyChallengeItem.activeInHierarchy);
			game.Click("DailyChallengeItem");
			Assert.Equal(MenuType.DailyChallenge, game.activeMenu);
			Assert.Equal(challenge.orders.Count, game.Ui("dailychallenge.list").ToString().Split(',').Length);
			Assert.Equal(false, game.Ui("dailychallenge.button.sellTextEnabled"));
			// With the crops missing, the sell button leaves the menu open and the challenge open.
			game.Click("sellButton");
			Assert.Equal(MenuType.DailyChallenge, game.activeMenu);
			Assert.False(challenge.isCompleted);
			game.Click("CloseButton");

			foreach (DailyChallengeOrder order in challenge.orders)
				Economy.Plant(game, order.type, order.level);
			int crops = game.Items(GameMatcher.Crop).Length;
			game.Click("DailyChallengeItem");
			Assert.Equal(true, game.Ui("dailychallenge.button.sellTextEnabled"));
			game.Click("sellButton");
			Assert.Equal(MenuType.InGame, game.activeMenu);
			Assert.True(challenge.isCompleted);
			// The gold is the coin reward alone, so the earlier SellCrop(crop, false) calls paid
			// nothing.
			Assert.Equal(DailyChallengeUtils.GetCoinReward(challenge), game.player.softCurrency);
			// Only the challenge's crops are taken, one per order.
			Assert.Equal(crops - challenge.orders.Count, game.Items(GameMatcher.Crop).Length);
			Assert.False(hud.DailyChallengeItem.activeInHierarchy);

			// Moving the dates back expires the challenge; the wait lets a new one replace it.
			challenge.startDate = DateTime.Today.AddDays(-1);
			challenge.endDate = DateTime.Today;
			game.Wait(0.1f);
			Assert.NotSame(challenge, game.player.dailyChallenge);
			Assert.Equal(DateTime.Today, game.player.dailyChallenge.startDate);
			Assert.False(game.player.dailyChallenge.isCompleted);
			Assert.True(hud.DailyChallengeItem.activeInHierarchy);
		}
	}
}
