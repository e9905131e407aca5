using System;
using System.Globalization;
using System.Linq;
using BrataRen.DataBinding.Core;
using BrataRen.DataBinding.UnityComponents;
using BrataRen.Farmest;
using BrataRen.Framework.Services.StoreSystem;
using Entitas;
using MenuSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules under jobs 20-29: the data binding's paths and lists, the ad rules, the offers' windows.
public class ServicesRuleTests
{
	// A list binding makes one item per path and re-roots each item's bindings under it; values are shown when set
	// before or after the list, "null" or null clear the list.
	[Fact]
	public void BindingLists()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			Context ui = game.scene.ui;
			ListComponentBinding list = BoundList(game.scene.canvas.transform);
			int created = 0;
			// Counts every rebuild, including those that leave the list empty.
			list.OnListItemsCreatedEvent += () => created++;
			// The values are set before the list path, so the items must pick up values already in
			// the context.
			ui.SetValue("tests.list.item.0.name", "Apple");
			ui.SetValue("tests.list.item.1.name", 42);
			ui.SetValue("tests.list.item.1.tint", new Color(1f, 0f, 0f, 1f));
			// The list value is a comma-separated string of paths, and each path makes one item.
			ui.SetValue("tests.list", "tests.list.item.0,tests.list.item.1");
			game.Wait(0.1f);

			ListItemComponentBinding[] items = list.GetCurrentListItems().ToArray();
			Assert.Equal(new[] { "tests.list.item.0", "tests.list.item.1" }, items.Select(i => i.ContextPath).ToArray());
			Assert.All(items, i => Assert.Same(list.scrollContent, i.transform.parent));
			// The label's relative path "name" is re-rooted under its item's path.
			Assert.Equal("tests.list.item.1.name", items[1].GetComponentsInChildren<TextMeshBinding>(true)[0].ContextPath);
			Assert.Equal("Apple", Label(items[0]));
			Assert.Equal("42", Label(items[1]));
			Assert.Equal(new Color(1f, 0f, 0f, 1f), items[1].GetComponentsInChildren<Image>(true)[0].color);

			// A value changed after the items exist reaches them with no wait.
			ui.SetValue("tests.list.item.0.name", "Plum");
			Assert.Equal("Plum", Label(items[0]));

			ui.SetValue("tests.list", "tests.list.item.1");
			game.Wait(0.1f);
			Assert.Equal("42", Label(list.GetCurrentListItems().Single()));
			Assert.Equal(1, list.scrollContent.childCount);
			// The string "null" clears the list at once, with no wait before the assertion.
			ui.SetValue("tests.list", "null");
			Assert.Empty(list.GetCurrentListItems());
			// Set and cleared again before the wait; both changes still count as rebuilds.
			ui.SetValue("tests.list", "tests.list.item.0");
			ui.SetValue("tests.list", null);
			game.Wait(0.1f);
			Assert.Empty(list.GetCurrentListItems());
			Assert.Equal(0, list.scrollContent.childCount);
			// Two paths, one path, "null", one path, then null: five rebuilds in all.
			Assert.Equal(5, created);
		}
	}

	// After remove-ads is bought (a test-paid purchase): no banner and no interstitial, also after a restart; rewarded videos stay.
	[Fact]
	public void NoAdsAfterRemoveAds()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			Assert.True(AdNetwork.bannerVisible);
			game.Click("ShopButton");
			// Opening the shop shows one interstitial before remove-ads is bought.
			Assert.Equal(1, AdNetwork.interstitialsShown);
			// Without this flag the purchase ends in the error popup, as in PaidProductsRefused.
			AndroidStoreAdapter.testPurchasesSucceed = true;
			game.Click("RemoveAdsButton");
			game.Wait(0.5f);
			Assert.Equal("Purchase successful. Thank you very much!", game.Ui("custompopup.text"));
			Assert.True(GameServices.GetStoreManager().hasRemoveAds);
			Assert.False(AdNetwork.bannerVisible);
			game.Click("Button2");
			Assert.False(ServicesHelp.Find<ShopMenu>(game).RemoveAdsContainer.activeInHierarchy);
			game.Click("CloseButton");
			game.Click("ShopButton");
			// Still one: once remove-ads is bought, opening the shop shows no interstitial.
			Assert.Equal(1, AdNetwork.interstitialsShown);

			game.Restart();
			Assert.True(GameServices.GetStoreManager().hasRemoveAds);
			Assert.False(AdNetwork.bannerVisible);
			game.Click("ShopButton");
			game.Click("CloseButton");
			// Completing an order is another place an ad could show.
			foreach (var need in game.player.orders.activeOrders[0].requirements)
				ProductUtils.AddRemoveProduct(need.Key, need.Value);
			game.Click("OrderItemButton");
			game.Click("OrderToolTip");
			Assert.Single(game.Events("order_complete"));
			// Counted from the restart: the shown count was 1 before it, so zero here means no ad
			// since.
			Assert.Equal(0, AdNetwork.interstitialsShown + AdNetwork.bannersShown);
			game.Click("SeedBoostButton");
			game.Click("RewardedButton");
			Assert.Equal(1, AdNetwork.rewardedShown);
			Assert.True(game.pool.hasSeedBoost);
		}
	}

	// A test-paid permanent seed boost starts the never-ending seed boost: it is kept across a restart and boosts a bought seed.
	[Fact]
	public void PermanentSeedBoostAfterPurchase()
	{
		using (TestGame game = Economy.Start(10, 100))
		{
			AndroidStoreAdapter.testPurchasesSucceed = true;
			game.Click("SeedBoostButton");
			game.Click("IAPButton");
			game.Wait(0.5f);
			Assert.Equal("Purchase successful. Thank you very much!", game.Ui("custompopup.text"));
			// A timer of -1 marks the seed boost as never ending.
			Assert.Equal(-1f, game.pool.seedBoost.timer);

			game.Restart();
			// The wait lets boost timers run, yet this one stays at -1.
			game.Wait(2f);
			Assert.Equal(-1f, game.pool.seedBoost.timer);
			game.Click("CatalogueItemButton");
			Assert.True(game.Items(GameMatcher.Crop).Last().crop.data.hasSeedBoost);
		}
	}

	// The offers' windows: the starter pack is offered from the second game at level 3, for a day (its item and menu
	// close when the day is over), again after four days as the last chance; the booster pack needs level 5 and
	// comes two days after the last starter window (ServicesTests.Offers).
	[Fact]
	public void OfferWindows()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			InGameMenu hud = ServicesHelp.Find<InGameMenu>(game);
			Assert.False(hud.StarterPackOfferItem.activeInHierarchy);
			game.player.xpLevel = 4;
			// game_index 1 is the first game: no offer, and no activation time is written.
			PlayerPrefs.SetInt("game_index", 1);
			Assert.False(GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK, true).isActive);
			Assert.False(PlayerPrefs.HasKey("OFFER_STARTER_PACK_activation1"));
			PlayerPrefs.SetInt("game_index", 2);
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// Opened under one locale, read under another.
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				Resume(game);
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				Assert.InRange(GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK).timeLeft.TotalHours, 23.9, 24);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
			Assert.Equal(MenuType.StarterPack, game.activeMenu);
			Assert.True(hud.StarterPackOfferItem.activeInHierarchy);
			Assert.False(ServicesHelp.Find<StarterPackMenu>(game).finalOffer.activeInHierarchy);

			// The day is over: the menu and the item close.
			Activated("OFFER_STARTER_PACK_activation1", 1);
			game.Wait(0.1f);
			Assert.Equal(MenuType.InGame, game.activeMenu);
			Assert.False(hud.StarterPackOfferItem.activeInHierarchy);
			// At 3.9 days the last chance has not come, and no second window is written.
			Activated("OFFER_STARTER_PACK_activation1", 3.9);
			Resume(game);
			Assert.False(hud.StarterPackOfferItem.activeInHierarchy);
			Assert.False(PlayerPrefs.HasKey("OFFER_STARTER_PACK_activation2"));

			// The last chance.
			Activated("OFFER_STARTER_PACK_activation1", 4);
			Resume(game);
			Assert.Equal(MenuType.StarterPack, game.activeMenu);
			Assert.True(ServicesHelp.Find<StarterPackMenu>(game).finalOffer.activeInHierarchy);
			Assert.True(GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK).isLastChance);
			game.Click("CloseButton");

			// The booster pack: not at level 4, nor before two days after the last starter window.
			Activated("OFFER_STARTER_PACK_activation2", 2);
			Resume(game);
			Assert.False(hud.BoosterPackOfferItem.activeInHierarchy);
			game.player.xpLevel = 5;
			// At level 5, but 1.9 days after the last window: still too early.
			Activated("OFFER_STARTER_PACK_activation2", 1.9);
			Resume(game);
			Assert.False(hud.BoosterPackOfferItem.activeInHierarchy);
		}
	}

	// A pause and a resume: the game comes back from the background.
	static void Resume(TestGame game)
	{
		// Offers are checked again on the resume that follows the pause.
		game.Run("pause");
		game.Run("resume");
		game.Wait(0.1f);
	}

	// The offer's window opened the given number of days ago.
	static void Activated(string key, double daysAgo)
	{
		// The extra second puts the time just past the whole days, so a boundary of exactly that
		// many days is crossed. ToString uses the current culture.
		GameServices.GetDB().SetString(key, DateTime.UtcNow.AddDays(-daysAgo).AddSeconds(-1).ToString(), true);
	}

	static string Label(ListItemComponentBinding item)
	{
		return item.GetComponentsInChildren<TextMeshProUGUI>(true)[0].text;
	}

	// A list as the scene makes them: an active item template under an inactive holder, with a label bound to "name"
	// and an image bound to "icon" (sprite) and "tint" (colour).
	static ListComponentBinding BoundList(Transform canvas)
	{
		// The holder is inactive so the template itself shows nothing; the item stays active so
		// its copies start active.
		GameObject templates = Child("TestTemplates", canvas, false);
		GameObject item = Child("TestItem", templates.transform, true);
		// With an empty path, the item's bindings are rooted at the item's own path.
		item.AddComponent<ListItemComponentBinding>().path = "";
		GameObject label = Child("Name", item.transform, true);
		label.AddComponent<TextMeshProUGUI>();
		label.AddComponent<TextMeshBinding>().path = "name";
		GameObject icon = Child("Icon", item.transform, true);
		icon.AddComponent<Image>();
		icon.AddComponent<ImageBinding>().path = "icon";
		icon.AddComponent<ImageColorBinding>().path = "tint";

		// Created inactive so the binding is not enabled before its path, prefab and content are
		// set.
		GameObject go = Child("TestList", canvas, false);
		go.AddComponent<ScrollRect>();
		ListComponentBinding list = go.AddComponent<ListComponentBinding>();
		list.path = "tests.list";
		list.prefab = item.GetComponent<ListItemComponentBinding>();
		list.scrollContent = list.scrollContent.gameObject.AddComponent<RectTransform>();
		// Activated last, once the binding is complete.
		go.SetActive(true);
		return list;
	}

	static GameObject Child(string name, Transform parent, bool active)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		// With false, the parent does not change the child's local values.
		go.transform.SetParent(parent, false);
		go.AddComponent<RectTransform>();
		return go;
	}
}
