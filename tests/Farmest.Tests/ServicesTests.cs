using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Area730.Notifications;
using BrataRen.DataBinding.Core;
using BrataRen.DataBinding.UnityComponents;
using BrataRen.Farmest;
using MenuSystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 20-29: boosts, paid products, offers, settings, notifications, tutorial, screenshot, analytics, back key, data binding.
public class ServicesTests
{
	// Job 20: the seed boost and the harvest boost run for their time after the video, then end; the HUD shows them.
	[Fact]
	public void RewardedBoosts()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			// Kept as a reference so its state can be read after the boost ends.
			Button seedButton = ServicesHelp.Find<InGameMenu>(game).SeedBoostButton.GetComponent<Button>();
			Assert.Equal("ready", game.Ui("catalogue.boostbutton.state"));
			Assert.True(seedButton.interactable);
			game.Click("SeedBoostButton");
			Assert.Equal(MenuType.RewardedBoost, game.activeMenu);
			game.Click("RewardedButton");
			Assert.Equal(MenuType.InGame, game.activeMenu);
			Assert.Equal("active", game.Ui("catalogue.boostbutton.state"));
			// Just after the video, the five-minute timer reads 04:59.
			Assert.Equal("04:59", game.Ui("catalogue.boostbutton.timer"));
			Assert.False(seedButton.interactable);

			Assert.Equal("readyX2", game.Ui("harvest.accelerate"));
			game.Click("HarvestAccelerateButton");
			game.Click("RewardedButton");
			Assert.Equal("activeX2", game.Ui("harvest.accelerate"));
			Assert.Equal("collectX2", ((Sprite)game.Ui("harvest.collect.icon")).name);
			// The harvest multiplier is 2 while the harvest boost runs.
			Assert.Equal(2, ProductUtils.CurrentHarvestMultiplier());

			// Their time runs out.
			game.pool.seedBoost.timer = 1f;
			game.pool.harvestAccelerate.timer = 1f;
			game.Wait(1.1f);
			Assert.False(game.pool.hasSeedBoost || game.pool.hasHarvestAccelerate);
			Assert.Equal("ready", game.Ui("catalogue.boostbutton.state"));
			Assert.True(seedButton.interactable);
			Assert.Equal("readyX2", game.Ui("harvest.accelerate"));
			Assert.Equal("collectX1", ((Sprite)game.Ui("harvest.collect.icon")).name);
		}
	}

	// Job 21: every paid product ends in the store's error popup half a second later (shown by the popup's bindings),
	// and nothing is granted.
	[Fact]
	public void PaidProductsRefused()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			game.Click("ShopButton");
			ShopMenu shop = ServicesHelp.Find<ShopMenu>(game);
			Assert.True(shop.RemoveAdsContainer.activeInHierarchy);
			Assert.Equal("$2.99", shop.RemoveAdsText.text);
			game.Click("RemoveAdsButton");
			// The progress text comes first; the store's answer arrives half a second later.
			Assert.Equal("Transaction in Progress", game.Ui("custompopup.text"));
			game.Wait(0.5f);
			Assert.Equal("Remove Ads", game.Ui("custompopup.title"));
			Assert.Equal("Something went wrong with the purchase. Please try again later.", game.Ui("custompopup.text"));
			CustomPopupMenu popup = ServicesHelp.Find<CustomPopupMenu>(game);
			// The bound value and the popup's label must match, showing the binding carries the
			// text.
			Assert.Equal(game.Ui("custompopup.text"), popup.transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
			// The error popup has only one button.
			Assert.False(popup.transform.Find("Button2Container/Button2").gameObject.activeInHierarchy);
			game.Click("Button1");
			Assert.Equal(MenuType.Shop, game.activeMenu);
			game.Click("CloseButton");

			game.Click("SeedBoostButton");
			Assert.Equal(true, game.Ui("rewardedboost.iap.active"));
			Assert.Equal("$4.99", game.Ui("rewardedboost.iap.price"));
			game.Click("IAPButton");
			game.Wait(0.5f);
			Assert.Equal("Permanent Double Seed", game.Ui("custompopup.title"));
			game.Click("Button1");
			Assert.Equal(MenuType.RewardedBoost, game.activeMenu);
			game.Click("CloseButton");

			// Restore (its button is hidden by the menu): the store finds nothing to restore.
			game.Click("SettingsButton");
			// The button is hidden, so its handler is called directly.
			ServicesHelp.Find<SettingsMenu>(game).onRestorePurchasesButtonClicked();
			// A little longer than the half second a purchase answer takes.
			game.Wait(0.6f);
			Assert.Equal("Restore purchases successful!", game.Ui("custompopup.text"));
			game.Click("Button2");
			Assert.Equal(MenuType.Settings, game.activeMenu);

			Assert.False(GameServices.GetStoreManager().hasRemoveAds || game.player.hasPermanentSeedBoost);
			Assert.Equal("ready", game.Ui("catalogue.boostbutton.state"));
		}
	}

	// Job 22: from the second game at level 3 the starter pack offer opens once, shows its timer in the HUD and opens
	// from there; two days after its last window the booster pack follows at level 5, with its price, timer and
	// refused purchase (reported to analytics).
	[Fact]
	public void Offers()
	{
		using (TestGame game = TestGame.Veteran(5))
		{
			InGameMenu hud = ServicesHelp.Find<InGameMenu>(game);
			Assert.Equal(MenuType.StarterPack, game.activeMenu);
			// Day matches a timer in the first ten minutes of a 24-hour window.
			Assert.Matches(ServicesHelp.Day, ServicesHelp.Find<StarterPackMenu>(game).timer.text);
			game.Click("CloseButton");
			Assert.True(hud.StarterPackOfferItem.activeInHierarchy && !hud.BoosterPackOfferItem.activeInHierarchy);
			Assert.Matches(ServicesHelp.Day, hud.StarterPackOfferItemTimer.text);
			game.Click("StarterPackOfferItemButton");
			Assert.Equal(MenuType.StarterPack, game.activeMenu);
			Assert.Contains("\"type\":\"click\"", game.Events("offers").Last());

			// Both starter windows are past, the last one two days ago; the player is level 5.
			game.Run("quit");
			// The first window was seven days ago and the second two days and a second ago, just
			// past the booster pack's two-day wait.
			PlayerPrefs.SetString("OFFER_STARTER_PACK_activation1", DateTime.UtcNow.AddDays(-7).ToString());
			PlayerPrefs.SetString("OFFER_STARTER_PACK_activation2", DateTime.UtcNow.AddDays(-2).AddSeconds(-1).ToString());
			PlayerPrefs.Save();
			game.Start();
			Assert.Equal(MenuType.BoosterPack, game.activeMenu);
			game.Click("CloseButton");
			// Looked up again, because the menus come from the new start.
			hud = ServicesHelp.Find<InGameMenu>(game);
			Assert.True(hud.BoosterPackOfferItem.activeInHierarchy && !hud.StarterPackOfferItem.activeInHierarchy);
			Assert.Matches(ServicesHelp.Day, hud.BoosterPackOfferItemTimer.text);
			game.Click("BoosterPackOfferItemButton");
			BoosterPackMenu booster = ServicesHelp.Find<BoosterPackMenu>(game);
			Assert.Equal(MenuType.BoosterPack, game.activeMenu);
			Assert.Equal("$3.99", booster.priceText.text);
			Assert.Matches(ServicesHelp.Day, booster.timer.text);
			Assert.False(booster.finalOffer.activeInHierarchy);
			game.Click("purchaseButton");
			game.Wait(0.5f);
			// The refused purchase is reported to analytics as purchase_failed.
			Assert.Contains("\"type\":\"purchase_failed\"", game.Events("offers").Last());
		}
	}

	// Job 23: sound, music and notifications flip and are kept across a start; privacy, rate us; credits scroll and close
	// (by their button, when done, by the back key).
	[Fact]
	public void Settings()
	{
		using (TestGame game = new TestGame())
		{
			game.Click("SettingsButton");
			SettingsMenu settings = ServicesHelp.Find<SettingsMenu>(game);
			Assert.True(settings.SoundOnImage.activeInHierarchy);
			game.Click("SoundButton");
			game.Click("MusicButton");
			game.Click("NotificationsButton");
			Assert.True(settings.SoundOffImage.activeInHierarchy && settings.MusicOffImage.activeInHierarchy && settings.NotificationOffImage.activeInHierarchy);
			Assert.False(settings.SoundOnImage.activeInHierarchy || settings.MusicOnImage.activeInHierarchy || settings.NotificationOnImage.activeInHierarchy);
			// Rate us opens the store page, seen here in the log.
			Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.brataren.farmest", ServicesHelp.Log(() => game.Click("RateUsButton")));

			game.Click("CreditsButton");
			Text credits = ServicesHelp.Find<CreditsMenu>(game).GetComponentsInChildren<Text>(true).Single();
			// The credits text is the resource file, copied next to the test binaries.
			Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Data/credits.txt")), credits.text);
			// The first second lets the scroll start; the position is then compared one second
			// apart.
			game.Wait(1f);
			float y = credits.transform.position.y;
			game.Wait(1f);
			Assert.True(credits.transform.position.y > y);
			game.Click("BackButton");
			Assert.Equal(MenuType.Settings, game.activeMenu);
			game.Click("CreditsButton");
			// Twenty-one seconds is long enough for the credits to end and close themselves.
			game.Wait(21f);
			Assert.Equal(MenuType.Settings, game.activeMenu);
			// Closed by the back key, the credits close no other menu later.
			game.Click("CreditsButton");
			// Closed early by the back key, the credits' own end must not later close the storage
			// menu opened after them.
			ServicesHelp.Back(game);
			game.Click("CloseButton");
			game.Click("StorageButton");
			game.Wait(21f);
			Assert.Equal(MenuType.Storage, game.activeMenu);

			game.Restart();
			Assert.True(GameServices.GetAudioService().IsMuted());
			Assert.True(GameServices.GetAudioService().IsMusicMuted());
			Assert.False(GameServices.GetNotifications().isEnabled);
			game.Click("SettingsButton");
			settings = ServicesHelp.Find<SettingsMenu>(game);
			Assert.True(settings.SoundOffImage.activeInHierarchy && settings.MusicOffImage.activeInHierarchy && settings.NotificationOffImage.activeInHierarchy);
		}
	}

	// Job 24: on pause the day 1/3/7, orders-ready and harvest-ready notifications are scheduled; on resume they are
	// cancelled; none while they are turned off in the settings.
	[Fact]
	public void Notifications()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			Assert.Empty(AndroidNotifications.scheduled);
			float fill = CropUtils.GetLongestRemainingFillTime();
			TimeSpan? orders = GameServices.GetOrders().getCooldownUntilFullOrNull();
			game.Run("pause");
			// Ids 1, 3 and 7 are the day notifications, 10 is orders ready and 100 is harvest
			// ready.
			Assert.Equal(new[] { 1, 3, 7, 10, 100 }, AndroidNotifications.scheduled.Select(n => n.id).OrderBy(i => i).ToArray());
			Notification day3 = AndroidNotifications.scheduled.Single(n => n.id == 3);
			// Scheduled a moment before it is read, the day-3 delay is just under three days.
			Assert.InRange(day3.delay.TotalDays, 2.99, 3);
			// The fill time is read before the pause, so the delay falls within a second below it.
			Assert.InRange(AndroidNotifications.scheduled.Single(n => n.id == 100).delay.TotalSeconds, fill - 1, fill);
			Assert.InRange(AndroidNotifications.scheduled.Single(n => n.id == 10).delay.TotalSeconds, orders.Value.TotalSeconds - 1, orders.Value.TotalSeconds);
			game.Run("resume");
			Assert.Empty(AndroidNotifications.scheduled);

			// Turned off in the settings: none, also after a restart; turned back on, they come again.
			game.Click("SettingsButton");
			game.Click("NotificationsButton");
			game.Run("pause");
			Assert.Empty(AndroidNotifications.scheduled);
			game.Run("resume");
			// The setting is kept across the restart.
			game.Restart();
			game.Run("pause");
			Assert.Empty(AndroidNotifications.scheduled);
			game.Run("resume");
			game.Click("SettingsButton");
			game.Click("NotificationsButton");
			game.Run("pause");
			Assert.Contains(AndroidNotifications.scheduled, n => n.id == 1);
		}
	}

	// Job 25: a new game plays the first steps on their triggers (Welcome1 tap, Merge1 drag, Order1 after the discovery,
	// Harvest1 swipe); their completion is saved and the next start goes on with Plant1, closed by a tap on the overlay.
	[Fact]
	public void Tutorial()
	{
		using (TestGame game = new TestGame())
		{
			game.Wait(0.5f);
			Assert.Equal("Welcome to your farm!", ServicesHelp.Tutorial());
			// Any tap on the board closes Welcome1.
			game.Tap(game.Cell(4, 7));
			game.Wait(0.6f);
			Assert.True(game.player.tutorialData["Welcome1"]);
			Assert.Equal("Drag one tomato plant onto the other to merge them.", ServicesHelp.Tutorial());
			game.Drag(game.Cell(3, 3), game.Cell(4, 4));
			game.Wait(0.6f);
			// Merging the two plants gives level 3 at (4, 4).
			Assert.Equal(3, game.ItemAt(4, 4).crop.data.level);
			Assert.True(game.player.tutorialData["Merge1"]);
			// No step shows while the discovery menu is open; Order1 follows when it closes.
			Assert.Null(ServicesHelp.Tutorial());
			Assert.Equal(MenuType.ItemDiscovered, game.activeMenu);
			game.Click("CloseButton");
			game.Wait(0.6f);
			Assert.Equal("Customers order crops. Tap an order to see what they need.", ServicesHelp.Tutorial());
			game.Tap(game.Cell(4, 7));
			game.Wait(0.6f);
			Assert.Equal("Your tomatoes are ripe! Swipe from the harvest button over them.", ServicesHelp.Tutorial());
			int fruit = game.ItemAt(4, 4).crop.data.fruitAmount;
			Assert.True(fruit > 0);
			game.Harvest(game.Cell(4, 4));
			game.Wait(0.6f);
			Assert.Equal(fruit, game.Stored("tomato"));
			Assert.True(game.player.tutorialData["Harvest1"]);
			// Each completed step is sent once, in the order played.
			Assert.Equal(new[] { "Welcome1", "Merge1", "Order1", "Harvest1" }, game.Events("tutorial_funnel").Select(e => JObject.Parse(e)["id"].ToString()).ToArray());

			game.Restart();
			// Plant1 is not yet done, so it is the next step.
			Assert.True(game.player.tutorialData["Harvest1"] && !game.player.tutorialData["Plant1"]);
			game.Wait(0.6f);
			Assert.Equal("Buy seeds in the catalogue to grow more crops!", ServicesHelp.Tutorial());
			// The tap that closes the step lands on the overlay, not on the tile under it.
			game.Tap(game.Cell(4, 6));
			game.Wait(0.6f);
			Assert.Null(ServicesHelp.Tutorial());
			// The tile under the overlay must not be selected.
			Assert.False(game.pool.gridEntity.grid.tiles[4, 6].tile.data.isSelected);
		}
	}

	// Job 26: the screenshot button opens the share menu with the picture; share hands it to the share sheet.
	[Fact]
	public void ShareScreenshot()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			game.Click("ScreenshotButton");
			Assert.Equal(MenuType.ScreenshotShare, game.activeMenu);
			Sprite picture = (Sprite)game.Ui("screenshotshare.image");
			game.Click("ShareButton");
			// The shared image has the same width as the shown picture.
			Assert.Equal(picture.textureRect.width, NativeShare.sharedImages.Single().width);
			Assert.Single(game.Events("ui"), e => e.Contains("share_screenshot"));
			game.Click("CloseButton");
			Assert.Equal(MenuType.InGame, game.activeMenu);
		}
	}

	// Job 27: start, economy, harvest, order, challenge and end events reach the analytics back end with their values.
	[Fact]
	public void Analytics()
	{
		using (TestGame game = TestGame.Veteran(10))
		{
			// Closes the menu open at the start, before the events are read.
			game.Click("CloseButton");
			Assert.Equal("newg", ServicesHelp.Event(game, "start")["type"]);
			Assert.Equal("generate", ServicesHelp.Event(game, "daily_challenges")["type"]);
			Assert.Equal(DailyChallengeUtils.GetCoinReward(GameServices.GetDailyChallenge().GetActiveChallenge()).ToString(), ServicesHelp.Event(game, "daily_challenges")["amount"]);

			// The first tap selects the locked cell and the second buys it: 5000 gold − 50 = 4950.
			game.Tap(game.Cell(2, 4));
			game.Tap(game.Cell(2, 4));
			Dictionary<string, string> spend = ServicesHelp.Event(game, "econ_spend");
			Assert.Equal("expand_grid", spend["type"]);
			Assert.Equal("50", spend["amount"]);
			Assert.Equal("4950", spend["gold"]);

			// Four fruit, so the harvest event reads 4 and the end event's inv_tomato does too.
			game.ItemAt(4, 4).crop.data.fruitAmount = 4;
			game.Harvest(game.Cell(4, 4));
			Assert.Equal("4", ServicesHelp.Event(game, "harvest")["tomato"]);

			OrderData order = game.player.orders.activeOrders[0];
			// Adds exactly what the order needs, so it can be completed.
			foreach (var need in order.requirements)
				ProductUtils.AddRemoveProduct(need.Key, need.Value);
			game.Click("OrderItemButton");
			game.Click("OrderToolTip");
			Dictionary<string, string> complete = ServicesHelp.Event(game, "order_complete");
			Assert.Equal(order.id.ToString(), complete["order_id"]);
			Assert.Equal(order.rewardGold.ToString(), complete["gold_reward"]);
			Assert.All(order.requirements, need => Assert.Equal(need.Value.ToString(), complete[need.Key]));
			Assert.Equal("order_complete", ServicesHelp.Event(game, "econ_earn")["type"]);
			Assert.Equal(order.rewardGold.ToString(), ServicesHelp.Event(game, "econ_earn")["amount"]);

			game.Animal(5, 5, new AnimalGridData());
			// The pause sends the end event with the totals so far.
			game.Run("pause");
			Dictionary<string, string> end = ServicesHelp.Event(game, "endgame");
			Assert.Equal("1", end["chicken"]);
			Assert.Equal("1", end["orders_completed"]);
			Assert.Equal("50", end["gold_spent"]);
			Assert.Equal("4", end["inv_tomato"]);
		}
	}

	// Job 28: the back key closes the top menu; on the HUD it opens the settings; on the root menu the game goes to the background.
	[Fact]
	public void BackKey()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			game.Click("StorageButton");
			ServicesHelp.Back(game);
			Assert.Equal(MenuType.InGame, game.activeMenu);
			ServicesHelp.Back(game);
			Assert.Equal(MenuType.Settings, game.activeMenu);
			ServicesHelp.Back(game);
			Assert.Equal(MenuType.InGame, game.activeMenu);

			// The root menu is reached only by Main.BackToTheMenu.
			game.scene.main.BackToTheMenu();
			game.Wait(0.1f);
			Assert.Equal(MenuType.Main, game.activeMenu);
			// On the root menu the back key sends the app to the background, seen in the log.
			Assert.Contains("moveTaskToBack(True)", ServicesHelp.Log(() => ServicesHelp.Back(game)));
		}
	}

	// Job 29: the scene's bindings show the values the game puts in the ui context: text, image, fill, active, button state, lists.
	[Fact]
	public void DataBinding()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			// The wait lets the bindings show the values.
			game.Wait(1f);
			InGameMenu hud = ServicesHelp.Find<InGameMenu>(game);
			Assert.Equal("5000", hud.transform.Find("GoldText").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("2", hud.transform.Find("LevelText").GetComponent<TextMeshProUGUI>().text);
			Assert.Same(game.Ui("harvest.collect.icon"), hud.transform.Find("HarvesterButton").GetComponent<Image>().sprite);
			PlayerUtils.AddXp(5);
			game.Wait(1f);
			Assert.Equal((float)game.Ui("player.xpProgress"), hud.transform.Find("XpBar").GetComponent<Image>().fillAmount);
			Assert.True((float)game.Ui("player.xpProgress") > 0);
			Assert.Equal((bool)game.Ui("order.timer.active"), hud.OrderTimer.transform.GetChild(0).gameObject.activeInHierarchy);

			ListComponentBinding catalogue = hud.CatalogueScrollRect.GetComponent<ListComponentBinding>();
			// The context holds the catalogue as a comma-separated string of paths.
			string[] paths = game.Ui("catalogue.content").ToString().Split(',');
			Assert.Equal(paths, catalogue.GetCurrentListItems().Select(i => i.ContextPath).ToArray());
			Assert.All(catalogue.GetCurrentListItems(), i => Assert.Equal(Convert.ToString(game.Ui(i.ContextPath + ".price")), i.transform.Find("price").GetComponent<TextMeshProUGUI>().text));
			Assert.All(catalogue.GetCurrentListItems(), i => Assert.Equal(game.Ui(i.ContextPath + ".image.color"), i.transform.Find("image").GetComponent<Image>().color));
			// At least one item is dimmed, so alpha must pass through the colour binding.
			Assert.Contains(catalogue.GetCurrentListItems(), i => i.transform.Find("image").GetComponent<Image>().color.a < 1);
			ListComponentBinding orders = hud.OrderScrollRect.GetComponent<ListComponentBinding>();
			Assert.Equal(game.player.orders.activeOrders.Count, orders.GetCurrentListItems().Count);

			// Moved to another context, a label shows that context's value at its path.
			GameObject label = new GameObject("Label");
			// Built inactive so the path is set before the binding is enabled.
			label.SetActive(false);
			label.transform.SetParent(hud.transform, false);
			label.AddComponent<TextMeshProUGUI>();
			TextMeshBinding binding = label.AddComponent<TextMeshBinding>();
			binding.path = "player.gold";
			label.SetActive(true);
			Context other = new GameObject("Other").AddComponent<Context>();
			other.SetValue("player.gold", 7);
			// Switching the context updates the label at once.
			binding.ComponentContext = other;
			Assert.Equal("7", label.GetComponent<TextMeshProUGUI>().text);

			// With no context above it, a label is enabled and disabled without one.
			Assert.DoesNotContain("Exception", ServicesHelp.Log(() =>
			{
				GameObject lone = new GameObject("Lone");
				lone.AddComponent<TextMeshProUGUI>();
				lone.AddComponent<TextMeshBinding>();
				lone.SetActive(false);
			}));
		}
	}
}

static class ServicesHelp
{
	// An offer's timer in its first seconds: a day less a little.
	public const string Day = "^23:5[0-9]:[0-5][0-9]$";

	public static T Find<T>(TestGame game)
	{
		// Includes inactive menus; the first one found is returned.
		return game.scene.menuManager.GetComponentsInChildren<T>(true)[0];
	}

	public static void Back(TestGame game)
	{
		game.Run("key Escape");
		game.Wait(0.1f);
	}

	// The one event of that name kept by the analytics back end.
	public static Dictionary<string, string> Event(TestGame game, string name)
	{
		// Assert.Single fails if the event was sent no times or more than once.
		return JsonConvert.DeserializeObject<Dictionary<string, string>>(Assert.Single(game.Events(name)));
	}

	// The text of the tutorial step on the screen, or null.
	public static string Tutorial()
	{
		// FindObjectOfType finds only active objects, so a hidden panel gives null.
		TutorialPanel panel = UnityEngine.Object.FindObjectOfType<TutorialPanel>();
		return panel == null ? null : panel.popupText.text;
	}

	// What the game logs while the action runs.
	public static string Log(Action action)
	{
		// The console is restored even if the action throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}
}
