/*
 * A store menu for a single booster pack. When it appears it shows the store price, sets input
 * status to "none", and shows the final-offer panel when the offer is on its last chance. A
 * purchase click shows a progress popup, asks the store to buy the product, and sends offer
 * analytics. The success callback hands the product to the store manager and shows a thank-you
 * popup. The failure callback shows the store's error message. Every frame Update spins the image
 * and refreshes both timers, and pops the menu once the offer is no longer active.
 */
using BrataRen.Framework.Services.StoreSystem;
using MenuSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.Farmest
{
    public class BoosterPackMenu : Menu
    {
        public Button CloseButton;
        public Transform AnimatedImage;

        public TextMeshProUGUI timer;

        public Button purchaseButton;
        public TextMeshProUGUI priceText;
        public GameObject finalOffer;
        public TextMeshProUGUI finalOfferTimer;

        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            purchaseButton.onClick.AddListener(OnPurchaseButtonClicked);
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "booster_pack_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");
            _menuManager.Pop();
        }

        void OnPurchaseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("booster_pack", "booster_pack_menu");

            IStore store = GameServices.GetStore();
            // Both store callbacks begin with one Pop of the menu manager before showing their own
            // popup.
            UiUtils.ShowCustomPopup(string.Empty, @"Transaction in Progress", string.Empty, null, string.Empty, null, 400);
            store.PurchaseProductWithID("farmest_boosterpack", OnBoosterPackPurchaseSuccess, OnBoosterPackPurchaseFailure);

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK);

            // Offer status is read after the purchase request. Time left is sent as whole seconds,
            // truncated, so 90.7 s is sent as 90.
            AnalyticsUtils.SendOfferEvent("button_click", offerStatus.isLastChance ? "final_offer" : "first_time", (int)offerStatus.timeLeft.TotalSeconds, OfferProvider.OFFER_BOOSTER_PACK);
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            IStore store = GameServices.GetStore();
            // The price shown comes from the store's product entry, formatted by UiUtils.
            priceText.text = UiUtils.FormatPrice(store.GetProductWithID("farmest_boosterpack").Value);

            Entitas.Pools.sharedInstance.game.ReplaceInputStatus("none");

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK);
            // The final-offer panel is visible only on the offer's last chance.
            finalOffer.SetActive(offerStatus.isLastChance);
        }

        bool OnBoosterPackPurchaseSuccess(Product product)
        {
            _menuManager.Pop();

            // The purchased product is handed to the store manager before the thank-you popup
            // appears.
            GameServices.GetStoreManager().BuyProduct("farmest_boosterpack");
            UiUtils.ShowCustomPopup("Booster Pack", @"Purchase successful. Thank you very much!", string.Empty, null, "Okay", () =>
            {
                // Okay pops twice more; with the Pop above, the success path pops three times in
                // all.
                _menuManager.Pop();
                _menuManager.Pop();
            }, 500, false);

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK);
            AnalyticsUtils.SendOfferEvent("purchase_completed", offerStatus.isLastChance ? "final_offer" : "first_time", (int)offerStatus.timeLeft.TotalSeconds, OfferProvider.OFFER_BOOSTER_PACK);
            return true;
        }

        void OnBoosterPackPurchaseFailure(StoreError error)
        {
            _menuManager.Pop();
            // The failure popup's Okay pops once, for two Pops in all on this path.
            UiUtils.ShowCustomPopup("Booster Pack", UiUtils.GetStoreErrorMessage(error), "Okay", () =>
            {
                _menuManager.Pop();
            }, string.Empty, null, 500, false);

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK);
            AnalyticsUtils.SendOfferEvent("purchase_failed", offerStatus.isLastChance ? "final_offer" : "first_time", (int)offerStatus.timeLeft.TotalSeconds, OfferProvider.OFFER_BOOSTER_PACK);
        }

        internal override void Present(System.Action onComplete)
        {
            onComplete();
        }

        void Update()
        {
            // Turns 0.35 degrees each frame, so the speed follows the frame rate: at 60 fps that
            // is 21 degrees a second.
            AnimatedImage.eulerAngles += new Vector3(0, 0, .35f);

            var offerStatus = GameServices.GetOffers().GetOfferStatus(OfferProvider.OFFER_BOOSTER_PACK);
            if (offerStatus.isActive)
            {
                var str = UiUtils.FormatTime(offerStatus.timeLeft);
                // Both timer labels get the same formatted string.
                finalOfferTimer.text = timer.text = str;
            }
            else
            {
                // Once the offer is no longer active, the menu closes itself.
                _menuManager.Pop();
            }
        }

        private void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
            purchaseButton.onClick.RemoveListener(OnPurchaseButtonClicked);
        }
    }
}
