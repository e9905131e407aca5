/*
 * Main in-game HUD menu. Start wires the HUD buttons and creates the catalogue and order list
 * controllers. It also subscribes to rewarded-ad loads, tutorial step completion and daily
 * challenge events, which refresh or toggle HUD items. Each appearance and each resume from pause
 * re-evaluates the starter and booster pack offers, fetching store products first if they haven't
 * been fetched. Update counts those offers down, hides them when time runs out, and refreshes the
 * daily challenge timer. Grid input is switched on only once the menu has fully appeared.
 */
using System;
using BrataRen.DataBinding.UnityComponents;
using BrataRen.Framework.Services.AudioService;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.StoreSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Entitas;

namespace BrataRen.Farmest
{
    public class InGameMenu : MenuSystem.Menu
    {
        public Button SettingsButton;
        public Button ScreenshotButton;
        /// <summary>
        /// Its ListComponentBinding feeds the CatalogueUIController made in Start.
        /// </summary>
        public ScrollRect CatalogueScrollRect;

        public Button ShopButton;
        public Button StorageButton;

        /// <summary>
        /// Its ListComponentBinding, along with the tooltip, timer, rewarded and offer objects, is
        /// handed to the OrderUIController made in Start.
        /// </summary>
        public ScrollRect OrderScrollRect;
        public GameObject OrderToolTip;
        public GameObject OrderTimer;
        public GameObject OrderRewarded;
        public GameObject RewardedTooltip;


        /// <summary>
        /// Refreshed through UiUtils.UpdateHarvestAccelerate and UiUtils.UpdateSeedBoost; this
        /// class only wires their clicks.
        /// </summary>
        public GameObject HarvestAccelerateButton;
        public GameObject SeedBoostButton;

        /// <summary>
        /// Shown while the matching offer has time left; Update hides each one once its time
        /// reaches zero.
        /// </summary>
        public GameObject StarterPackOfferItem;
        public GameObject BoosterPackOfferItem;

        public Text StarterPackOfferItemTimer;
        public Text BoosterPackOfferItemTimer;

        public Button StarterPackOfferItemButton;
        public Button BoosterPackOfferItemButton;

        /// <summary>
        /// Shown while a daily challenge is active; Update writes its remaining time to
        /// DailyChallengeTimer.
        /// </summary>
        public GameObject DailyChallengeItem;
        public Text DailyChallengeTimer;

        /// <summary>
        /// Created in Start; each registers its own list item handlers.
        /// </summary>
        private CatalogueUIController catalogueUiController;
        private OrderUIController orderUiController;

        void Start()
        {
            SettingsButton.onClick.AddListener(onSettingsButtonClicked);
            ScreenshotButton.onClick.AddListener(onScreenshotButtonClicked);
            ShopButton.onClick.AddListener(OnShopButtonClicked);
            StorageButton.onClick.AddListener(OnStorageButtonClicked);
            HarvestAccelerateButton.GetComponent<Button>().onClick.AddListener(OnHarvestAccelerateButtonClicked);
            SeedBoostButton.GetComponent<Button>().onClick.AddListener(OnSeedBoostButtonClicked);
            StarterPackOfferItemButton.onClick.AddListener(OnStarterPackButtonClicked);
            BoosterPackOfferItemButton.onClick.AddListener(OnBoosterPackButtonClicked);
            DailyChallengeItem.GetComponent<Button>().onClick.AddListener(OnDailyChallengeButtonClicked);

            this.catalogueUiController = new CatalogueUIController(this.CatalogueScrollRect.GetComponent<ListComponentBinding>());
            this.orderUiController = new OrderUIController(
                this.OrderScrollRect.GetComponent<ListComponentBinding>()
                , OrderToolTip, OrderTimer, OrderRewarded, this.RewardedTooltip, this.StarterPackOfferItem, this.DailyChallengeItem);

            // A newly loaded rewarded ad can change the harvest and seed boost buttons, so both
            // are refreshed.
            GameServices.GetAdService().AddListener(AdEvent.REWARDED_LOADED, this.ShowRewardedButtons);

            // Tutorial progress can change the same two buttons, so each completed step refreshes
            // them.
            Main.tutorialController.OnStepComplete += TutorialController_OnComplete;

            GameServices.GetDailyChallenge().OnDailyChallengeStarted += OnDailyChallengeStarted;
            GameServices.GetDailyChallenge().OnDailyChallengeExpired += OnDailyChallengeExpired;
            GameServices.GetDailyChallenge().OnDailyChallengeCompleted += OnDailyChallengeCompleted;
        }

        private void OnDailyChallengeStarted()
        {
            // Runs for the started event and from OnMenuWillAppear when a challenge is already
            // active.
            this.DailyChallengeItem.SetActive(true);
            UiUtils.UpdateDailyChallengeButton();
        }

        private void OnDailyChallengeExpired()
        {
            // Expiry and completion both hide the item; OnDailyChallengeStarted shows it again.
            this.DailyChallengeItem.SetActive(false);
        }

        private void OnDailyChallengeCompleted()
        {
            this.DailyChallengeItem.SetActive(false);
        }

        void TutorialController_OnComplete(string stepId)
        {
            UiUtils.UpdateHarvestAccelerate();
            UiUtils.UpdateSeedBoost();
        }

        void ShowRewardedButtons(AdEvent adEvent, AdEventData eventData)
        {
            UiUtils.UpdateHarvestAccelerate();
            UiUtils.UpdateSeedBoost();
        }

        void OnHarvestAccelerateButtonClicked()
        {
            UiUtils.Rewarded.ShowRewardedBoostMenu("harvest");
            // The event name follows the permanent multiplier: a value of 2 logs
            // "quad_production_menu", and any other value, such as 1, logs
            // "double_production_menu".
            AnalyticsUtils.SendUIEvent(
                PlayerUtils.game.player.permanentHarvestMultiplier == 2
                    ? "quad_production_menu"
                    : "double_production_menu", "ingame_menu");
        }

        void OnSeedBoostButtonClicked()
        {
            UiUtils.Rewarded.ShowRewardedBoostMenu("seed");
            AnalyticsUtils.SendUIEvent("boost_seed_menu", "ingame_menu");
        }

        void OnShopButtonClicked()
        {
            // The interstitial call comes before the shop menu is presented.
            GameServices.GetAdManager().ShowInterstitialFromStore();
            _menuManager.PresentMenu(MenuSystem.MenuType.Shop);
            AnalyticsUtils.SendUIEvent("shop", "ingame_menu");
        }

        void OnStarterPackButtonClicked()
        {
            _menuManager.PresentMenu(MenuSystem.MenuType.StarterPack);
            // The status is read after the menu is presented; the event carries "final_offer" or
            // "first_time" and the whole seconds left, so 90.7 seconds is sent as 90.
            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK);
            AnalyticsUtils.SendOfferEvent(
                "click",
                offerStatus.isLastChance ? "final_offer" : "first_time",
                (int) offerStatus.timeLeft.TotalSeconds,
                OfferProvider.OFFER_STARTER_PACK);
        }

        void OnBoosterPackButtonClicked()
        {
            _menuManager.PresentMenu(MenuSystem.MenuType.BoosterPack);
            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK);
            AnalyticsUtils.SendOfferEvent(
                "click",
                offerStatus.isLastChance ? "final_offer" : "first_time",
                (int) offerStatus.timeLeft.TotalSeconds,
                OfferProvider.OFFER_BOOSTER_PACK);
        }

        void OnDailyChallengeButtonClicked()
        {
            _menuManager.PresentMenu(MenuSystem.MenuType.DailyChallenge);
            AnalyticsUtils.SendUIEvent("daily_challenge_menu", "ingame_menu");
        }
        
        void OnStorageButtonClicked()
        {
            _menuManager.PresentMenu(MenuSystem.MenuType.Storage);
            AnalyticsUtils.SendUIEvent("storage", "ingame_menu");
        }

        void onSettingsButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("settings", "ingame_menu");
            GameServices.GetAudioService().PlayEffect("uitap");
            _menuManager.PresentMenu(MenuSystem.MenuType.Settings);
        }

        void onScreenshotButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("screenshot", "ingame_menu");
            GameServices.GetAudioService().PlayEffect("uitap");
            Screenshot.Instance().Take();
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();
            UiUtils.UpdateSeedBoost();
            UiUtils.UpdateHarvestAccelerate();
            ShowStarterPackOffer();
            ShowBoosterPackOffer();
            
            // Shows the daily challenge item for a challenge that is already active when the menu
            // appears, not only when the started event fires.
            if (GameServices.GetDailyChallenge().IsChallengeActive())
            {
                this.OnDailyChallengeStarted();
            }
        }

        void ShowStarterPackOffer()
        {
            IStore store = GameServices.GetStore();
            // An owned starter pack hides the offer. Otherwise an unfetched store is asked to
            // fetch products, and SetStarterPackOffer is passed as the callback; its bool argument
            // becomes shouldShowOffer.
            if (!GameServices.GetStoreManager().hasStarterPack)
            {
                if (store.didFetchProducts)
                {
                    SetStarterPackOffer(true);
                }
                else
                {
                    store.FetchProducts(SetStarterPackOffer);
                }
            }
            else
            {
                SetStarterPackOffer(false);
            }
        }

        void ShowBoosterPackOffer()
        {
            IStore store = GameServices.GetStore();
            // Same flow as ShowStarterPackOffer, for the booster pack.
            if (!GameServices.GetStoreManager().hasBoosterPack)
            {
                if (store.didFetchProducts)
                {
                    SetBoosterPackOffer(true);
                }
                else
                {
                    store.FetchProducts(SetBoosterPackOffer);
                }
            }
            else
            {
                SetBoosterPackOffer(false);
            }
        }

        void SetBoosterPackOffer(bool shouldShowOffer)
        {
            if (!shouldShowOffer)
            {
                this.BoosterPackOfferItem.SetActive(false);
                return;
            }

            OfferStatus offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK, true);

            // A new activation opens the booster pack menu straight away and logs a "first_popup"
            // event.
            if (offerStatus.isNewActivation)
            {
                _menuManager.PresentMenu(MenuSystem.MenuType.BoosterPack);
                AnalyticsUtils.SendOfferEvent(
                    "first_popup",
                    offerStatus.isLastChance ? "final_offer" : "first_time",
                    (int) offerStatus.timeLeft.TotalSeconds,
                    OfferProvider.OFFER_BOOSTER_PACK);
            }

            // An offer with no time left is not deactivated here; Update deactivates an active
            // item whose time is zero or less.
            bool shouldShow = offerStatus.timeLeft.TotalSeconds > 0;
            
            // Called before the item is activated, so both offer items sit at the front of their
            // parent.
            SetOfferItemsAsFirstSiblings();
            
            if (shouldShow)
            {
                // "visible" is sent only when the item goes from inactive to active, not on every
                // re-check.
                if (!BoosterPackOfferItem.activeInHierarchy)
                {
                    AnalyticsUtils.SendOfferEvent(
                        "visible",
                        offerStatus.isLastChance ? "final_offer" : "first_time",
                        (int) offerStatus.timeLeft.TotalSeconds,
                        OfferProvider.OFFER_BOOSTER_PACK);
                }
                this.BoosterPackOfferItem.SetActive(true);
            }
        }

        void SetStarterPackOffer(bool shouldShowOffer)
        {
            if (!shouldShowOffer)
            {
                this.StarterPackOfferItem.SetActive(false);
                return;
            }

            OfferStatus offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK, true);
            
            // As for the booster pack, a new activation opens the starter pack menu and logs
            // "first_popup".
            if (offerStatus.isNewActivation)
            {
                _menuManager.PresentMenu(MenuSystem.MenuType.StarterPack);
                AnalyticsUtils.SendOfferEvent(
                    "first_popup",
                    offerStatus.isLastChance ? "final_offer": "first_time",
                    (int) offerStatus.timeLeft.TotalSeconds,
                    OfferProvider.OFFER_STARTER_PACK);
            }

            bool shouldShow = offerStatus.timeLeft.TotalSeconds > 0;

            SetOfferItemsAsFirstSiblings();

            if (shouldShow)
            {
                
                // Logged only on the change from inactive to active, not on every re-check.
                if (!StarterPackOfferItem.activeInHierarchy)
                {
                    AnalyticsUtils.SendOfferEvent(
                        "visible",
                        offerStatus.isLastChance ? "final_offer": "first_time",
                        (int) offerStatus.timeLeft.TotalSeconds,
                        OfferProvider.OFFER_STARTER_PACK);
                }
                
                this.StarterPackOfferItem.SetActive(true);
            }

        }

        void SetOfferItemsAsFirstSiblings()
        {
            // Order matters: the booster item is moved to first sibling last, so it ends up first
            // and the starter item second.
            StarterPackOfferItem.transform.SetAsFirstSibling();
            BoosterPackOfferItem.transform.SetAsFirstSibling();
        }

        internal override void OnMenuDidAppear()
        {
            base.OnMenuDidAppear();

            // Grid selection input is set only once the menu has fully appeared; menus such as
            // CustomPopupMenu set "none" while they are shown.
            Pools.sharedInstance.game.ReplaceInputStatus("gridSelecting");
        }

        internal override void Present(Action onComplete)
        {
            onComplete();
        }

        internal override void OnMenuWillDisappear()
        {
            base.OnMenuWillDisappear();
        }

        internal override void OnMenuDidDisappear()
        {
            base.OnMenuDidDisappear();
        }

        internal override bool HandleBackButton()
        {
            // The back action opens settings, with the same analytics event and sound as the
            // settings button, and returns true.
            onSettingsButtonClicked();
            return true;
        }

        void Update()
        {
            if (StarterPackOfferItem.activeInHierarchy)
            {
                // The countdown is refreshed every frame; once no time is left the item is hidden.
                // Only ShowStarterPackOffer, run from OnMenuWillAppear or OnApplicationPause, can
                // show it again.
                TimeSpan timeLeft = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK).timeLeft;
                StarterPackOfferItemTimer.text = UiUtils.FormatTime(timeLeft);
                if (timeLeft.TotalSeconds <= 0)
                {
                    this.StarterPackOfferItem.SetActive(false);
                }
            }

            if (BoosterPackOfferItem.activeInHierarchy)
            {
                // Same countdown and hiding rule for the booster pack item.
                TimeSpan timeLeft = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK).timeLeft;
                BoosterPackOfferItemTimer.text = UiUtils.FormatTime(timeLeft);
                if (timeLeft.TotalSeconds <= 0)
                {
                    this.BoosterPackOfferItem.SetActive(false);
                }
            }
            
            if (this.DailyChallengeItem.activeInHierarchy)
            {
                // The timer is updated only while the service reports an active challenge.
                if (GameServices.GetDailyChallenge().IsChallengeActive())
                {
                    var timeLeft = GameServices.GetDailyChallenge().GetActiveChallenge().GetRemainingTime();
                    DailyChallengeTimer.text = UiUtils.FormatTime(timeLeft);
                }
            }
        }

        void OnApplicationPause(bool isPaused)
        {
            // On resume (isPaused false) both offers are re-checked, since time may have passed
            // while the app was paused.
            if (!isPaused)
            {
                ShowStarterPackOffer();
                ShowBoosterPackOffer();
            }
        }

        void OnDestroy()
        {
            SettingsButton.onClick.RemoveListener(onSettingsButtonClicked);
            ShopButton.onClick.RemoveListener(OnShopButtonClicked);
            StorageButton.onClick.RemoveListener(OnStorageButtonClicked);
            StarterPackOfferItemButton.onClick.RemoveListener(OnStarterPackButtonClicked);
            BoosterPackOfferItemButton.onClick.RemoveListener(OnBoosterPackButtonClicked);
            DailyChallengeItem.GetComponent<Button>().onClick.RemoveListener(OnDailyChallengeButtonClicked);

            GameServices.GetDailyChallenge().OnDailyChallengeStarted -= OnDailyChallengeStarted;
            GameServices.GetDailyChallenge().OnDailyChallengeExpired -= OnDailyChallengeExpired;
            GameServices.GetDailyChallenge().OnDailyChallengeCompleted -= OnDailyChallengeCompleted;
            GameServices.GetAdService().RemoveListener(AdEvent.REWARDED_LOADED, this.ShowRewardedButtons);
            Main.tutorialController.OnStepComplete -= TutorialController_OnComplete;
        }
    }

}
