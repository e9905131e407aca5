/*
 * Shows a timed starter-pack offer: the product price, a final-offer badge when the offer is in
 * its last-chance state, and a countdown refreshed every frame. Update also spins a decorative
 * image and closes the menu once the offer stops being active. A purchase shows a progress popup
 * and calls the store. Both callbacks pop the menu stack, show a result popup and log an offer
 * event with the last-chance flag and the seconds left. When the menu disappears, a tutorial
 * trigger is added if tutorial step "Order1" is not yet done.
 */
using BrataRen.Framework.Services.StoreSystem;
using MenuSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BrataRen.Farmest
{
    public class StarterPackMenu : Menu
    {
        public Button CloseButton;
        public Transform AnimatedImage;

        public TextMeshProUGUI timer;

        public Button purchaseButton;
        public TextMeshProUGUI priceText;
        public GameObject finalOffer;
        public TextMeshProUGUI finalOfferTimer;

        // Use this for initialization
        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            purchaseButton.onClick.AddListener(OnPurchaseButtonClicked);
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "starter_pack_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");
            _menuManager.Pop();
        }

        void OnPurchaseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("starter_pack", "starter_pack_menu");

            //<STORE>
            IStore store = GameServices.GetStore();
            UiUtils.ShowCustomPopup(string.Empty, @"Transaction in Progress", string.Empty, null, string.Empty, null, 400);
            // The button-click offer event is sent right after the purchase call and does not wait
            // for its result.
            store.PurchaseProductWithID("farmest_starterpack", OnStarterPackPurchaseSuccess, OnStarterPackPurchaseFailure);
            //</STORE>

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK);

            // The cast truncates the time left to whole seconds; for example, 90.7 s is logged as
            // 90.
            AnalyticsUtils.SendOfferEvent("button_click", offerStatus.isLastChance ? "final_offer" : "first_time", (int)offerStatus.timeLeft.TotalSeconds, OfferProvider.OFFER_STARTER_PACK);
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            IStore store = GameServices.GetStore();
            priceText.text = UiUtils.FormatPrice(store.GetProductWithID("farmest_starterpack").Value);

            Entitas.Pools.sharedInstance.game.ReplaceInputStatus("none");

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK);
            // The badge is set once per appearance from the last-chance flag.
            finalOffer.SetActive(offerStatus.isLastChance);
        }

        bool OnStarterPackPurchaseSuccess(Product product)
        {
            _menuManager.Pop();

            GameServices.GetStoreManager().BuyProduct("farmest_starterpack");
            UiUtils.ShowCustomPopup("Starter Pack", @"Purchase successful. Thank you very much!", string.Empty, null, "Okay", () =>
            {
                // Pops the menu stack twice, where the failure path pops once, so dismissing the
                // success popup also removes the next entry down.
                _menuManager.Pop();
                _menuManager.Pop();
            }, 500, false);

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK);
            AnalyticsUtils.SendOfferEvent("purchase_completed", offerStatus.isLastChance ? "final_offer" : "first_time", (int)offerStatus.timeLeft.TotalSeconds, OfferProvider.OFFER_STARTER_PACK);
            return true;
        }
        void OnStarterPackPurchaseFailure(StoreError error)
        {
            _menuManager.Pop();
            UiUtils.ShowCustomPopup("Starter Pack", UiUtils.GetStoreErrorMessage(error), "Okay", () =>
            {
                _menuManager.Pop();
            }, string.Empty, null, 500, false);

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK);
            AnalyticsUtils.SendOfferEvent("purchase_failed", offerStatus.isLastChance ? "final_offer" : "first_time", (int)offerStatus.timeLeft.TotalSeconds, OfferProvider.OFFER_STARTER_PACK);
        }

        // how the menu should transition into view
        internal override void Present(System.Action onComplete)
        {
            onComplete();
        }

        internal override void OnMenuDidDisappear()
        {
            base.OnMenuDidDisappear();

            // The trigger is added every time this menu disappears while "Order1" is still false.
            if (!PlayerUtils.game.player.tutorialData["Order1"])
            {
                TutorialController.context.AddTrigger("discovered_level2_tomato");
            }
        }

        void Update()
        {
            // Turns 0.35 degrees per frame, so the speed follows the frame rate; at 60 fps that is
            // 21 degrees per second.
            AnimatedImage.eulerAngles += new Vector3(0, 0, .35f);

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK);
            if (offerStatus.isActive)
            {
                var offerStatus1 = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_STARTER_PACK);
                var str = UiUtils.FormatTime(offerStatus1.timeLeft);
                // The same formatted time feeds both the normal and the final-offer countdown
                // labels.
                finalOfferTimer.text = timer.text = str;
            }
            else
            {
                // Once the offer is no longer active, the menu closes itself from Update.
                _menuManager.Pop();
            }
        }

        private void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
        }
    }
}
