/*
 * Shows a level-up pop-up with a spinning image and two buttons that both pop it. After it has
 * disappeared it pays the level-up coin bonus, plays a coin animation and, at xp level 2, fires a
 * tutorial trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Entitas;
using MenuSystem;

namespace BrataRen.Farmest {
	public class LevelUpMenu : Menu {
		[SerializeField]
		public Button CloseButton;
		public Button OkButton;
		public Transform AnimatedImage;

		private void Start() {
			CloseButton.onClick.AddListener (onCloseButtonClicked);
			OkButton.onClick.AddListener (onCloseButtonClicked);
		}

		private void Update() {
			AnimatedImage.transform.eulerAngles += new Vector3 (0, 0, 0.35f);
		}

		public void onCloseButtonClicked() {
			AnalyticsUtils.SendUIEvent ("close", "levelinfo_menu");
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
			// This runs on every disappearance: popped by a button, popped by the back key, or
			// covered by a newly presented menu. The bonus is paid each time.
			int coinBonus = PlayerUtils.CalculateLevelUpBonusForLevel();
			PlayerUtils.EarnSoftCurrency (coinBonus);
			// The coins animate from 8.25 units above the main camera.
			AnimationUtils.CreateCoinCollectionAnimation (coinBonus, Camera.main.transform.position + new Vector3(0,8.25f));

			if (PlayerUtils.game.player.xpLevel.Equals(2)) {
				TutorialController.context.AddTrigger ("reached_level_2");
			}
		}

		private void OnDestroy() {
			CloseButton.onClick.RemoveListener(onCloseButtonClicked);
			OkButton.onClick.RemoveListener(onCloseButtonClicked);
		}
	}
}
