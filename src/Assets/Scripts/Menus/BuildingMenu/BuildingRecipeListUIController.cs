/*
 * Wires the buttons of a building's recipe list: clicking an item starts crafting that recipe in
 * the current building, and each item's secondary button offers a rewarded video that accelerates
 * the building. The constructor registers handlers once, and again every time the list binding
 * recreates its items. Before each registration, the click handlers and the ad listener kept for
 * the previous set in registeredList are dropped. Secondary buttons switch on at once if a
 * rewarded video can be shown, or else when the ad service reports a rewarded ad loaded.
 */
using System;
using System.Collections.Generic;
using BrataRen.DataBinding.UnityComponents;
using BrataRen.Framework.Services.Advertising;
using UnityEngine;
using Entitas;

using BrataRen.Farmest;

namespace BrataRen.Farmest
{
    public class BuildingRecipeListController 
    {
        /// <summary>
        /// Source of the item GameObjects; its OnListItemsCreatedEvent triggers re-registration.
        /// </summary>
        private ListComponentBinding list;

        public BuildingRecipeListController(ListComponentBinding list)
        {
            this.list = list;
            // Subscribing lets every later rebuild of the items re-run the wiring, while the
            // direct call below covers the items that already exist.
            this.list.OnListItemsCreatedEvent += RegisterButtons;
            RegisterButtons();
        }

        /// <summary>
        /// Buttons wired by the last RegisterButtons call; UnregisterButtons and ShowRewardedButton
        /// both walk this list.
        /// </summary>
        List<ListItemButton> registeredList = new List<ListItemButton>();

        private void RegisterButtons()
        {
            // Clearing the previous set first keeps one click subscription per live button and a
            // single REWARDED_LOADED listener after a rebuild.
            this.UnregisterButtons();
            var listItems = list.GetCurrentListItems();
            foreach (var listItem in listItems)
            {
                listItem.GetComponent<ListItemButton>().OnClickEvent += OnItemClicked;
                listItem.GetComponent<ListItemButton>().OnSecondaryButtonClickEvent += OnAccelerateButtonClicked;

                this.registeredList.Add(listItem.GetComponent<ListItemButton>());
            }

            // Shows the secondary buttons right away when a video is ready; otherwise they wait
            // for the REWARDED_LOADED listener added below.
            if (GameServices.GetAdManager().CanShowRewardedVideo())
            {
                this.ShowRewardedButton();
            }

            GameServices.GetAdService().AddListener(AdEvent.REWARDED_LOADED, OnRewardedLoaded);
        }

        private void UnregisterButtons()
        {
            foreach (var item in this.registeredList)
            {
                item.OnClickEvent -= OnItemClicked;
            }
            this.registeredList.Clear();

            GameServices.GetAdService().RemoveListener(AdEvent.REWARDED_LOADED, OnRewardedLoaded);
        }

        private void OnRewardedLoaded(AdEvent adEvent, AdEventData eventData)
        {
            ShowRewardedButton();
        }

        private void ShowRewardedButton()
        {
            foreach (var item in this.registeredList)
            {
                item.secondaryButton.gameObject.SetActive(true);
            }
        }

        private void OnItemClicked(ListItemButton item)
        {
            var building = UiUtils.Building.GetCurrentBuilding();
            // The recipe is read from the UI data context under the item's ContextPath, so an item
            // at path "p" reads "p.recipe".
            var recipe = UiUtils.uiContext.GetValue<RecipeData>(item.ContextPath + ".recipe");

            BuildingUtils.StartCrafting(building, recipe);
            // Refreshes the building menu so it reflects the crafting just started.
            UiUtils.Building.UpdateBuildingMenu(building);
        }

        public void OnAccelerateButtonClicked(ListItemButton item)
        {
            // Without an available rewarded video the click does nothing.
            if (GameServices.GetAdManager().CanShowRewardedVideo())
            {
                Action watchAdCallback = () =>
                {
                    var building = UiUtils.Building.GetCurrentBuilding();

                    // The analytics event name depends on construction state and building id; ids
                    // other than "bakery" and "juicery" send no event but are still accelerated
                    // below.
                    if (building.building.data.isUnderConstruction)
                    {
                        if (building.building.data.id.Equals("bakery"))
                        {
                            AnalyticsUtils.SendUIEvent("rewarded_bakery_construction", "building_menu");
                        }
                        else if (building.building.data.id.Equals("juicery"))
                        {
                            AnalyticsUtils.SendUIEvent("rewarded_juicery_construction", "building_menu");
                        }
                    }
                    else
                    {
                        if (building.building.data.id.Equals("bakery"))
                        {
                            AnalyticsUtils.SendUIEvent("rewarded_bakery_crafting", "building_menu");
                        }
                        else if (building.building.data.id.Equals("juicery"))
                        {
                            AnalyticsUtils.SendUIEvent("rewarded_juicery_crafting", "building_menu");
                        }
                    }

                    GameServices.GetAudioService().PlayEffect("uitap");

                    // The current building is read again here, at the time the callback runs.
                    BuildingUtils.AccelerateBuilding(UiUtils.Building.GetCurrentBuilding());
                };

                GameServices.GetAdManager().ShowRewardedVideo(watchAdCallback);
            }
        }

    }
}
