using System.Collections.Generic;
using System.Linq;
using Area730.Notifications;
using BrataRen.Farmest;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Services.DataPolicy;
using Entitas;
using MenuSystem;
using Suru.Analytics.Enums;
using TMPro;
using UnityEngine;
using Xunit;

// The maker's framework, the three menus that had no class, the store-error popup and the notification setting.
public class ServicesIssueTests
{
	// The event dispatcher: the privacy button's "gdpr-consent-change" reaches Main's handler, which passes it to the
	// consent SDK: never given, the consent is revoked; an ACCEPT from the consent dialog grants it.
	[Fact]
	public void ConsentChangeReachesMain()
	{
		GDPRManager.consentGranted = null;
		using (TestGame game = TestGame.Veteran(2))
		{
			game.Click("SettingsButton");
			Assert.Contains("Consent Status Changed To : DENY", ServicesHelp.Log(() => game.Click("PrivacyPolicyButton")));
			Assert.False(GDPRManager.consentGranted);
			Assert.Contains("\"type\":\"privacy_settings\"", game.Events("ui").Last());

			EventDispatcher.DispatchEvent(GDPRClientServiceConsts.CONSENT_CHANGE_EVENT,
				new Dictionary<string, object> { { GDPRClientServiceConsts.CONSENT_STATUS_PAYLOAD_KEY, ConsentStatus.ACCEPT } });
			Assert.True(GDPRManager.consentGranted);
		}
		GDPRManager.consentGranted = null;
	}

	// The Building menu opens on a tap of a bought bakery with its values; its buttons end the construction and start
	// a recipe; the back key closes it.
	[Fact]
	public void BuildingMenu()
	{
		using (TestGame game = TestGame.Veteran(10))
		{
			game.Click("CloseButton");
			game.Drag(game.Cell(4, 4), game.Cell(5, 5));
			game.Click("ShopButton");
			game.Click("ShopItemButton");
			Entity bakery = game.Items(GameMatcher.Building).Single();
			game.Tap(game.Cell(bakery.gridElement.origin.x, bakery.gridElement.origin.y));
			game.Wait(0.1f);
			Assert.Equal(MenuType.Building, game.activeMenu);
			Assert.Equal("Bakery", game.Ui("building.popup.title"));
			Assert.Equal("Bakery", ServicesHelp.Find<BuildingMenu>(game).transform.Find("Title").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("construction", game.Ui("building.popup.state"));
			Assert.Equal(true, game.Ui("building.accelerateButtonContainer"));
			game.Click("AccelerateButton");
			Assert.False(bakery.building.data.isUnderConstruction);
			Assert.Equal("ready", game.Ui("building.popup.state"));
			Assert.Equal("building.popup.list.item.0,building.popup.list.item.1", game.Ui("building.popup.list"));
			Assert.Equal("Bread", game.Ui("building.popup.list.item.0.title"));

			ProductUtils.AddRemoveProduct("wheat", 3);
			game.Click("RecipeButton");
			Assert.Equal("bread", bakery.building.data.activeRecipe.id);
			Assert.Equal(0, game.Stored("wheat"));
			Assert.Equal("crafting", game.Ui("building.popup.list.item.0.state"));
			ServicesHelp.Back(game);
			Assert.Equal(MenuType.InGame, game.activeMenu);
		}
	}

	// The AnimalInfo menu opens on a tap of a bought chicken with its values; its buttons end the construction and
	// feed the animal; the back key closes it.
	[Fact]
	public void AnimalInfoMenu()
	{
		using (TestGame game = TestGame.Veteran(10))
		{
			game.Click("CloseButton");
			game.Drag(game.Cell(4, 4), game.Cell(5, 5));
			game.Click("ShopButton");
			game.Click("AnimalTab");
			game.Click("ShopItemButton");
			Entity chicken = game.Items(GameMatcher.Animal).Single();
			game.Tap(game.Cell(chicken.gridElement.origin.x, chicken.gridElement.origin.y));
			game.Wait(0.1f);
			Assert.Equal(MenuType.AnimalInfo, game.activeMenu);
			Assert.Equal("Chicken coop", game.Ui("animalInfoPanel.title"));
			Assert.Equal("Under Construction", game.Ui("animalInfoPanel.harvestableText.text"));
			Assert.True(ServicesHelp.Find<AnimalInfoMenu>(game).AccelerateButton.gameObject.activeInHierarchy);
			game.Click("AccelerateButton");
			Assert.False(chicken.animal.data.isUnderConstruction);
			Assert.Equal(true, game.Ui("animalInfoPanel.feedButtonContainer"));
			ProductUtils.AddRemoveProduct("wheat", 3);
			game.Click("FeedButton");
			Assert.True(chicken.animal.data.isActive);
			Assert.Equal(0, game.Stored("wheat"));
			Assert.Equal(false, game.Ui("animalInfoPanel.feedButtonContainer"));
			ServicesHelp.Back(game);
			Assert.Equal(MenuType.InGame, game.activeMenu);
		}
	}

	// Issue 10: notifications turned off in the settings are read by the provider: none on pause, still off after a restart.
	[Fact]
	public void NotificationsTurnedOff()
	{
		using (TestGame game = TestGame.Veteran(2))
		{
			game.Click("SettingsButton");
			game.Click("NotificationsButton");
			game.Click("CloseButton");
			game.Run("pause");
			Assert.Empty(AndroidNotifications.scheduled);
			game.Run("resume");
			game.Restart();
			Assert.Empty(AndroidNotifications.scheduled);
			Assert.False(GameServices.GetNotifications().isEnabled);
			game.Run("pause");
			Assert.Empty(AndroidNotifications.scheduled);
		}
	}
}
