/*
 * A menu for the selected building. Button listeners are added in Start and removed in OnDestroy.
 * The recipe list binding is handed to a BuildingRecipeListController. When the menu appears, the
 * game's input status is set to "none".
 */
using System;
using BrataRen.DataBinding.UnityComponents;
using UnityEngine;
using UnityEngine.UI;
using Entitas;

namespace BrataRen.Farmest
{
    public class BuildingMenu : MenuSystem.Menu
    {
        public Button CloseButton;
        public Button AccelerateButton;
        public ListComponentBinding recipeList;

        private BuildingRecipeListController recipeListController;

        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            AccelerateButton.onClick.AddListener(onAccelerateButtonClicked);

            recipeListController = new BuildingRecipeListController(recipeList);
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "building_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");
            // The current building is cleared before the menu is popped, so nothing stays selected
            // after closing.
            UiUtils.Building.SetCurrentBuilding(null);
            _menuManager.Pop();
        }

        public void onAccelerateButtonClicked()
        {
            // Accelerating is left to the recipe list controller, called with a null argument.
            recipeListController.OnAccelerateButtonClicked(null);
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            // Sets the game's input status to "none" each time the menu appears.
            Pools.sharedInstance.game.ReplaceInputStatus("none");
        }

        internal override void Present(Action onComplete)
        {
            // The menu is presented at once: onComplete runs with no animation.
            onComplete();
        }

        void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
            AccelerateButton.onClick.RemoveListener(onAccelerateButtonClicked);
        }
    }
}
