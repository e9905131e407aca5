/*
 * Shows and hides a rewarded-offer tooltip by toggling its GameObject.
 */
using UnityEngine;

namespace BrataRen.Farmest {
	public class RewardedTooltip : MonoBehaviour {

		public void Show() {
			// Show it
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
