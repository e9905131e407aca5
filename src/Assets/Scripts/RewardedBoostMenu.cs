/*
 * Shows a boost pop-up with a spinning image, closed through its close button. Input status goes
 * to "none" on appear and Present completes at once. After it disappears, the same tutorial
 * trigger as the item-discovered pop-up fires while the Order1 tutorial entry is false.
 */
using System;
using BrataRen.Framework.Services.Advertising;
using UnityEngine;
using UnityEngine.UI;
using Entitas;
using MenuSystem;

namespace BrataRen.Farmest {
	public class RewardedBoostMenu : Menu {
		[SerializeField]
		public Button CloseButton;
		public Button OkButton;
		public Transform AnimatedImage;

		private void Start() {
			CloseButton.onClick.AddListener (onCloseButtonClicked);
		}

		private void Update() {
			AnimatedImage.transform.eulerAngles += new Vector3 (0, 0, 0.35f);
		}

		public void onCloseButtonClicked() {
			AnalyticsUtils.SendUIEvent ("close", "boost_seed_menu");
			GameServices.GetAudioService().PlayEffect ("uiclose");
			_menuManager.Pop();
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
			// This fires on every disappearance until the Order1 tutorial entry becomes true.
			if (!PlayerUtils.game.player.tutorialData ["Order1"]) {
				TutorialController.context.AddTrigger ("discovered_level2_tomato");
			}
		}

		private void OnDestroy() {
			CloseButton.onClick.RemoveListener(onCloseButtonClicked);
		}
	}
}
