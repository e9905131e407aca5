/*
 * A menu for the current animal. Close clears the selection and pops the menu. Feed feeds the
 * animal and refreshes the info panel. Accelerate does the same with acceleration, but only inside
 * the callback handed to the ad manager's rewarded video. Listeners are added in Start and removed
 * in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Entitas;

namespace BrataRen.Farmest
{
    public class AnimalInfoMenu : MenuSystem.Menu
    {
        public Button CloseButton;
        public Button FeedButton;
        public Button AccelerateButton;

        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            FeedButton.onClick.AddListener(onFeedButtonClicked);
            AccelerateButton.onClick.AddListener(onAccelerateButtonClicked);
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "animalinfo_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");
            UiUtils.Animal.SetCurrentAnimal(null);
            _menuManager.Pop();
        }

        public void onFeedButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("feed", "animalinfo_menu");
            GameServices.GetAudioService().PlayEffect("uitap");

            AnimalUtils.FeedAnimal(UiUtils.Animal.GetCurrentAnimal());
            // The panel is refreshed after feeding so it reflects the changed animal.
            UiUtils.Animal.UpdateInfoPanel();
        }

        public void onAccelerateButtonClicked()
        {
            // When no rewarded video can be shown, the click does nothing.
            if (GameServices.GetAdManager().CanShowRewardedVideo())
            {
                GameServices.GetAdManager().ShowRewardedVideo(() =>
                {
                    AnalyticsUtils.SendUIEvent("rewarded_animal_accelerate", "animalinfo_menu");
                    GameServices.GetAudioService().PlayEffect("uitap");

                    // The current animal is read when the callback runs, not when the button was
                    // clicked.
                    AnimalUtils.AccelerateAnimal(UiUtils.Animal.GetCurrentAnimal());
                    UiUtils.Animal.UpdateInfoPanel();
                });
            }
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            // Input status is set to "none" while the menu is showing.
            Pools.sharedInstance.game.ReplaceInputStatus("none");
        }

        internal override void Present(Action onComplete)
        {
            // Presented immediately, with no animation.
            onComplete();
        }

        void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
            FeedButton.onClick.RemoveListener(onFeedButtonClicked);
            AccelerateButton.onClick.RemoveListener(onAccelerateButtonClicked);
        }
    }
}
