/*
 * Holds the main menu; its lifecycle overrides only call the base class, and Present completes
 * immediately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using MenuSystem;
 

namespace BrataRen.Farmest {
	public class MainMenu : Menu {
		public GameObject InfoPopup;
		public Button InfoOKButton;


		private void OnOKButtonClicked() {
		}


		internal override void OnMenuWillAppear() {
			base.OnMenuWillAppear ();
		}

		internal override void OnMenuDidAppear() {
			base.OnMenuDidAppear ();
		}

		internal override void Present(Action onComplete) {
			onComplete.Invoke ();
		}

		internal override void OnMenuWillDisappear() {
			base.OnMenuWillDisappear ();
		}

		internal override void OnMenuDidDisappear() {
			base.OnMenuDidDisappear ();
		}

		internal override bool HandleBackButton() {
			// Instead of popping, the back button sends the Android activity to the background
			// through the Unity player's current activity, then reports the press as handled.
			using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity")) {
				obj.Call<bool> ("moveTaskToBack", true);
			}
			return true;
		}

	}
}
