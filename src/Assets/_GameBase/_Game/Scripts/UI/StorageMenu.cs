/*
 * Runs the storage screen: a data-bound list, a close button and an optional remove-ads purchase
 * strip. On each appearance the strip is shown only if the player does not own remove-ads,
 * fetching store products first when needed; showing it raises the list container to make room.
 * The purchase shows a progress popup, and each store callback pops the menu stack before showing
 * a result popup. OnDestroy removes both listeners added in Start.
 */
using BrataRen.DataBinding.UnityComponents;
using BrataRen.Framework.Services.StoreSystem;
using MenuSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.Farmest
{
    public class StorageMenu : Menu
    {
        public Button CloseButton;
        public ListComponentBinding scrollView;
        public GameObject container;

        [Header("RemoveAds")]
        public GameObject RemoveAdsContainer;
        public Button RemoveAdsButton;
        public TextMeshProUGUI RemoveAdsPriceText;

        // Use this for initialization
        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            RemoveAdsButton.onClick.AddListener(OnRemoveAdsButtonClicked);
        }

        public void onCloseButtonClicked()
        {
            GameServices.GetAudioService().PlayEffect("uiclose");

            AnalyticsUtils.SendUIEvent("close", "storage_menu");

            _menuManager.Pop();
        }

        void OnRemoveAdsButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("remove_ads", "storage_menu");

            //<STORE>
            IStore store = GameServices.GetStore();
            UiUtils.ShowCustomPopup(string.Empty, @"Transaction in Progress", string.Empty, null, string.Empty, null, 400);
            // Both callbacks below begin with a Pop of the menu stack before showing their own
            // popup.
            store.PurchaseProductWithID("farmest_removeads", OnRemoveAdsPurchaseSuccess, OnRemoveAdsPurchaseFailure);
            //</STORE>
        }
        bool OnRemoveAdsPurchaseSuccess(Product product)
        {
            _menuManager.Pop();

            // Records the remove-ads product with the store manager, which hasRemoveAds reads on
            // the next appearance.
            GameServices.GetStoreManager().BuyProduct("farmest_removeads");
            UiUtils.ShowCustomPopup("Remove Ads", @"Purchase successful. Thank you very much!", string.Empty, null, "Okay", () =>
            {
                _menuManager.Pop();
            });
            return true;
        }
        void OnRemoveAdsPurchaseFailure(StoreError error)
        {
            _menuManager.Pop();
            UiUtils.ShowCustomPopup("Remove Ads", UiUtils.GetStoreErrorMessage(error), "Okay", () =>
            {
                _menuManager.Pop();
            }, string.Empty, null);
        }

        /// <summary>
        /// Also passed as the FetchProducts callback, so a failed fetch arrives as false and hides
        /// the strip. When true, the container moves to y 125 and the price is formatted from the
        /// store product.
        /// </summary>
        void SetRemoveAdsButton(bool value)
        {
            IStore store = GameServices.GetStore();

            if (value)
            {
                container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 125);
                RemoveAdsPriceText.text = UiUtils.FormatPrice(store.GetProductWithID("farmest_removeads").Value);
                RemoveAdsContainer.SetActive(true);
            }
            else
            {
                container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                RemoveAdsContainer.SetActive(false);
            }
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            IStore store = GameServices.GetStore();

            // Three cases: owned hides the strip, fetched products show it at once, and an
            // unfetched store defers to the fetch result.
            if (!GameServices.GetStoreManager().hasRemoveAds)
            {
                if (store.didFetchProducts)
                {
                    SetRemoveAdsButton(true);
                }
                else
                {
                    store.FetchProducts(SetRemoveAdsButton);
                }
            }
            else
            {
                SetRemoveAdsButton(false);
            }

            Entitas.Pools.sharedInstance.game.ReplaceInputStatus("none");
        }

        internal override void OnMenuDidAppear()
        {
            base.OnMenuDidAppear();
        }

        // how the menu should transition into view
        internal override void Present(System.Action onComplete)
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

        private void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
            RemoveAdsButton.onClick.RemoveListener(OnRemoveAdsButtonClicked);
        }
    }
}
