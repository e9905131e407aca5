/*
 * Runs the shop screen: a tabbed, data-bound item list and an optional remove-ads purchase.
 * Choosing a tab logs analytics and asks UiUtils.Shop to rebuild the list. ShopUIController
 * re-subscribes to every item after each rebuild and buys the clicked item by its type. On each
 * appearance, the remove-ads strip is shown only if the player does not own it, fetching store
 * products first when needed. The purchase flow shows a progress popup, and each store callback
 * pops the menu stack before showing its own result popup.
 */
using BrataRen.DataBinding.UnityComponents;
using System.Collections.Generic;
using MenuSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using BrataRen.Framework.Services.StoreSystem;

namespace BrataRen.Farmest
{
    public class ShopMenu : Menu
    {
        public Button CloseButton;
        public ListComponentBinding scrollView;
        public UITabNavigation tabNavigation;
        public GameObject shopContainer;

        [Header("RemoveAds")]
        public GameObject RemoveAdsContainer;
        public Button RemoveAdsButton;
        public TextMeshProUGUI RemoveAdsText;

        // Use this for initialization
        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            tabNavigation.AddListener(TabNavigation_OnTabSelected);

            RemoveAdsButton.onClick.AddListener(OnRemoveAdsButtonClicked);

            // Created after the list binding is assigned. It hooks any items already in the list
            // and hooks them again on every rebuild.
            shopUiController = new ShopUIController(scrollView);
        }

        void TabNavigation_OnTabSelected(string tabId)
        {
            // The analytics branch reads GetActiveTab rather than tabId. Any tab other than
            // "building" or "decoration" is counted as animals.
            if (tabNavigation.GetActiveTab().Equals("building"))
            {
                AnalyticsUtils.SendUIEvent("shop_buildings", "shop_menu");
            }
            else if (tabNavigation.GetActiveTab().Equals("decoration"))
            {
                AnalyticsUtils.SendUIEvent("shop_decorations", "shop_menu");
            }
            else
            {
                AnalyticsUtils.SendUIEvent("shop_animals", "shop_menu");
            }

            // The list is rebuilt from the tabId passed in, which fires OnListItemsCreatedEvent,
            // so ShopUIController re-registers the new items.
            UiUtils.Shop.UpdateShopList(tabId);
        }

        public void onCloseButtonClicked()
        {
            GameServices.GetAudioService().PlayEffect("uiclose");

            // Same tab-to-event mapping as in tab selection: anything not "building" or
            // "decoration" logs as the animals menu.
            if (tabNavigation.GetActiveTab().Equals("building"))
            {
                AnalyticsUtils.SendUIEvent("close", "shop_buildings_menu");
            }
            else if (tabNavigation.GetActiveTab().Equals("decoration"))
            {
                AnalyticsUtils.SendUIEvent("close", "shop_decorations_menu");
            }
            else
            {
                AnalyticsUtils.SendUIEvent("close", "shop_animals_menu");
            }

            _menuManager.Pop();
        }

        void OnRemoveAdsButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("remove_ads", "shop_menu");

            //<STORE>
            IStore store = GameServices.GetStore();
            UiUtils.ShowCustomPopup(string.Empty, @"Transaction in Progress", string.Empty, null, string.Empty, null, 400);
            // Both callbacks below start with a Pop of the menu stack before showing their own
            // popup.
            store.PurchaseProductWithID("farmest_removeads", OnRemoveAdsPurchaseSuccess, OnRemoveAdsPurchaseFailure);
            //</STORE>
        }
        bool OnRemoveAdsPurchaseSuccess(Product product)
        {
            _menuManager.Pop();

            // Records the remove-ads product with the store manager; this is what hasRemoveAds is
            // checked against on the next appearance.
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
            // The failure text comes from UiUtils mapping the StoreError to a message.
            UiUtils.ShowCustomPopup("Remove Ads", UiUtils.GetStoreErrorMessage(error), "Okay", () =>
            {
                _menuManager.Pop();
            }, string.Empty, null);
        }

        /// <summary>
        /// Also used directly as the FetchProducts callback, so value is the fetch result. For
        /// example, a failed fetch passes false, which hides the strip and puts the container back
        /// at y 0. When true, the container is raised to y 125 to make room and the price is
        /// formatted from the store product.
        /// </summary>
        void SetRemoveAdsButton(bool value)
        {
            IStore store = GameServices.GetStore();

            if (value)
            {
                shopContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 125);
                RemoveAdsText.text = UiUtils.FormatPrice(store.GetProductWithID("farmest_removeads").Value);
                RemoveAdsContainer.SetActive(true);
            }
            else
            {
                shopContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                RemoveAdsContainer.SetActive(false);
            }
        }

        ShopUIController shopUiController;

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            IStore store = GameServices.GetStore();

            // There are three outcomes: already owned hides the strip; not owned with products
            // fetched shows it now; not owned and not yet fetched defers to the fetch result.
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
            tabNavigation.OnTabSelected -= TabNavigation_OnTabSelected;
        }
    }

    /// <summary>
    /// Connects list item clicks to purchases. It re-subscribes to each item whenever the bound
    /// list recreates its items, and the item's data-binding context supplies its id and type.
    /// </summary>
    public class ShopUIController
    {
        ListComponentBinding list;

        public ShopUIController(ListComponentBinding list)
        {
            this.list = list;
            this.list.OnListItemsCreatedEvent += RegisterButtons;
            RegisterButtons();
        }

        void RegisterButtons()
        {
            // Drops the old subscriptions first, so a rebuild neither subscribes an item twice nor
            // keeps items that were replaced. For example, rebuilding from 3 items to 5 removes 3
            // handlers and adds 5.
            UnregisterButtons();

            var items = list.GetCurrentListItems();

            foreach (var item in items)
            {
                item.GetComponent<ListItemButton>().OnClickEvent += OnItemClicked;
                registeredList.Add(item.GetComponent<ListItemButton>());
            }
        }

        /// <summary>
        /// Holds exactly the buttons currently subscribed, so UnregisterButtons can detach them
        /// later.
        /// </summary>
        List<ListItemButton> registeredList = new List<ListItemButton>();

        void UnregisterButtons()
        {
            foreach (var item in registeredList)
            {
                item.OnClickEvent -= OnItemClicked;
            }
            registeredList.Clear();
        }

        void OnItemClicked(ListItemButton item)
        {
            // Reads the item's id and type from the shared UI context under the item's
            // ContextPath. If either is null or empty, the click is ignored.
            var id = UiUtils.uiContext.GetValue<string>(item.ContextPath + ".id");
            var type = UiUtils.uiContext.GetValue<string>(item.ContextPath + ".type");

            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(type))
            {
                // An unmatched type does nothing. A successful buy pops the menu through Main's
                // menu manager, since this class is not a Menu.
                if (type.Equals("building"))
                {
                    bool success = BuildingUtils.BuyBuilding(id);
                    if (success)
                    {
                        Main.GetInstance().menuManager.Pop();
                    }
                }
                else if (type.Equals("decoration"))
                {
                    bool success = DecorationUtils.BuyDecoration(id);
                    if (success)
                    {
                        Main.GetInstance().menuManager.Pop();
                    }
                }
                else if (type.Equals("animal"))
                {
                    bool success = AnimalUtils.BuyAnimal(id);
                    if (success)
                    {
                        Main.GetInstance().menuManager.Pop();
                    }
                }
            }
        }
    }
}
