/*
 * Shows a crop info menu that can close, accelerate the crop held in UiUtils.Crop through a
 * rewarded ad, or sell or destroy that crop. The accelerate button is revealed once a rewarded
 * video is available, either already at Start or later on the ad service's loaded event, and only
 * if the UI context flag for its container is true. Selling first asks for confirmation in a
 * custom popup whose wording depends on whether the context reward is positive.
 */
using System;
using BrataRen.Framework.Services.Advertising;
using UnityEngine;
using UnityEngine.UI;
using Entitas;
using MenuSystem;

namespace BrataRen.Farmest {
	public class ItemInfoMenu : Menu {
		[SerializeField]
		public Button CloseButton;
		public Button AccelerateButton;
		public Button SellButton;

		private void Start() {
            CloseButton.onClick.AddListener (onCloseButtonClicked);
			AccelerateButton.onClick.AddListener (onAccelerateButtonClicked);
			SellButton.onClick.AddListener (onSellButtonClicked);


            if (GameServices.GetAdManager().CanShowRewardedVideo())
			{
				ShowRewardedButton();
			}

			// This is subscribed after the immediate check, so a video that finishes loading later
			// still reveals the button; OnDestroy removes this listener.
			GameServices.GetAdService().AddListener(AdEvent.REWARDED_LOADED, OnRewardedLoaded);
		}

		private void OnRewardedLoaded(AdEvent adEvent, AdEventData eventData)
		{
            ShowRewardedButton();
        }

		private void ShowRewardedButton()
		{
			if (UiUtils.uiContext.GetValue<bool>("itemInfoPanel.accelerateButtonContainer"))
			{
				AccelerateButton.gameObject.SetActive(true);
			}
		}

		public void onCloseButtonClicked() {
			AnalyticsUtils.SendUIEvent ("close", "plantinfo_menu");
			GameServices.GetAudioService().PlayEffect ("uiclose");
			// Resets the current crop to the game's grid entity before popping, so later
			// UiUtils.Crop readers no longer get the inspected plant.
			UiUtils.Crop.SetCurrentCrop(Pools.sharedInstance.game.gridEntity);
			_menuManager.Pop();
		}

        public void onAccelerateButtonClicked()
		{
			if (GameServices.GetAdManager().CanShowRewardedVideo())
			{				
                // The acceleration, its analytics and its sound all run only inside the ad
                // manager's callback, on whatever crop is current at that moment.
                GameServices.GetAdManager().ShowRewardedVideo(() => 
				{
					AnalyticsUtils.SendUIEvent ("rewarded_plant_accelerate", "plantinfo_menu");
					GameServices.GetAudioService().PlayEffect ("uitap");

					CropUtils.AccelerateCrop(UiUtils.Crop.GetCurrentCrop());
                }); 
			}
		}

		public void onSellButtonClicked() {
			AnalyticsUtils.SendUIEvent ("sell", "plantinfo_menu");
			GameServices.GetAudioService().PlayEffect ("uitap");

			Entity crop = UiUtils.Crop.GetCurrentCrop();
			int reward = UiUtils.uiContext.GetValue<int>("itemInfoPanel.reward");

			string title = UiUtils.uiContext.GetValue<string>("itemInfoPanel.title");

			UiUtils.ShowCustomPopup(String.Format((reward > 0) ? "Sell\n{0}?" : "Destroy\n{0}?", title), ((reward > 0) ? "Selling" : "Destroying") + " a plant removes it\nfrom the grid, permanently", "no", () => {
					_menuManager.Pop();
				},
				(reward > 0) ? String.Format("SELL<sprite name=\"coin\"><color=#FCDB52FF>+{0}</color>",reward) : "Destroy",
				() => {
					crop.IsCompost(true);
					_menuManager.Pop();
					// Popping twice goes one level further back than the cancel path above.
					_menuManager.Pop();
				},
				500,
				true
			);
		}

		internal override void OnMenuWillAppear() {
			base.OnMenuWillAppear ();
			Pools.sharedInstance.game.ReplaceInputStatus("none");
		}

		internal override void Present(Action onComplete) {
			onComplete.Invoke ();
		}
		 
		internal override void OnMenuDidDisappear() {
			base.OnMenuDidDisappear ();
		}

		private void OnDestroy() {
			CloseButton.onClick.RemoveListener(onCloseButtonClicked);
			AccelerateButton.onClick.RemoveListener(onAccelerateButtonClicked);
			GameServices.GetAdService().RemoveListener(AdEvent.REWARDED_LOADED, OnRewardedLoaded);
		}
	}
}
