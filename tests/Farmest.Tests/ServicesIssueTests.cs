using System.Collections.Generic;
using System.Linq;
using BrataRen.Farmest;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Services.DataPolicy;
using Suru.Analytics.Enums;
using Xunit;

// The maker's framework (the event dispatcher) and the menus that had no class (their accelerate buttons).
public class ServicesIssueTests
{
	// The event dispatcher: the privacy button's "gdpr-consent-change" reaches Main's handler, which passes it to the
	// consent SDK: never given, the consent is revoked; an ACCEPT from the consent dialog grants it.
	[Fact]
	public void ConsentChangeReachesMain()
	{
		// consentGranted is static and shared by every test, so it is cleared first; otherwise a
		// value left by another test could satisfy the DENY assertion below.
		GDPRManager.consentGranted = null;
		using (TestGame game = TestGame.Veteran(2))
		{
			game.Click("SettingsButton");
			Assert.Contains("Consent Status Changed To : DENY", ServicesHelp.Log(() => game.Click("PrivacyPolicyButton")));
			Assert.False(GDPRManager.consentGranted);
			Assert.Contains("\"type\":\"privacy_settings\"", game.Events("ui").Last());

			// Dispatched straight to the dispatcher, as the consent dialog would, so the grant can
			// only come from Main's handler.
			EventDispatcher.DispatchEvent(GDPRClientServiceConsts.CONSENT_CHANGE_EVENT,
				new Dictionary<string, object> { { GDPRClientServiceConsts.CONSENT_STATUS_PAYLOAD_KEY, ConsentStatus.ACCEPT } });
			Assert.True(GDPRManager.consentGranted);
		}
		// Cleared again so later tests don't start with consent granted.
		GDPRManager.consentGranted = null;
	}

	// The accelerate buttons of the Building and AnimalInfo menus end a construction.
	[Fact]
	public void AccelerateConstruction()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			// The data objects are kept so the assertions read the same instances the menus
			// change.
			BuildingGridData bakery = game.Building(1, 1, new BuildingGridData { isUnderConstruction = true }).building.data;
			AnimalGridData chicken = game.Animal(5, 5, new AnimalGridData { isUnderConstruction = true }).animal.data;
			game.Tap(game.Cell(1, 1));
			// The tap opens the menu; the wait lets it appear before its button is clicked.
			game.Wait(0.1f);
			game.Click("AccelerateButton");
			Assert.False(bakery.isUnderConstruction);
			Assert.Equal("ready", game.Ui("building.popup.state"));
			game.Click("CloseButton");
			game.Tap(game.Cell(5, 5));
			game.Wait(0.1f);
			game.Click("AccelerateButton");
			Assert.False(chicken.isUnderConstruction);
			Assert.Equal(true, game.Ui("animalInfoPanel.feedButtonContainer"));
		}
	}
}
