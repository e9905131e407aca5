/*
 * Drives the order strip. It wires clicks on list items, the order tooltip, the rewarded order
 * button and its tooltip, and it keeps fixed entries ordered among the list's children. Selecting
 * an order scrolls the list so the item is fully on screen, shows the tooltip there and stores the
 * item in selectedOrder. Selecting it again, scrolling, or touching elsewhere clears that
 * selection. A coroutine on Main refreshes the timer and child order every second, and
 * OrderProvider updates re-read orders and hide the rewarded tooltip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrataRen.DataBinding.UnityComponents;
using BrataRen.Framework.Services.AudioService;
using Lean;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BrataRen.Farmest {
	public class OrderUIController {
		private GameObject orderTimer;
		private GameObject orderRewarded;
		private GameObject specialOffer;
		private GameObject dailyChallengeItem;

		private OrderTooltip tooltip;
		private RewardedTooltip rewardedTooltip;
		private ListComponentBinding list;

		private List<ListItemButton> registeredList = new List<ListItemButton>();

		private ListItemButton selectedOrder;

		/// <summary>
		/// All wiring happens here. The list needs a ScrollRectWithEvents, and the tooltip,
		/// rewarded button and rewarded tooltip objects each need a Button; static OrderProvider
		/// and LeanTouch events are subscribed too.
		/// </summary>
		public OrderUIController(ListComponentBinding list, GameObject tooltip, GameObject orderTimer, GameObject orderRewarded, GameObject rewardedTooltip, GameObject specialOffer, GameObject dailyChallengeItem) {
			this.specialOffer = specialOffer;
			this.dailyChallengeItem = dailyChallengeItem;
			this.orderTimer = orderTimer;
			this.orderRewarded = orderRewarded;
			this.rewardedTooltip = rewardedTooltip.GetComponent<RewardedTooltip> ();
			this.list = list;
			list.OnListItemsCreatedEvent += OnListItemsCreated;
			list.OnListItemsInitializedEvent += RegisterButtons;

			list.GetComponent<ScrollRectWithEvents> ().OnDragEvent += OnScroll;

			this.tooltip = tooltip.GetComponent<OrderTooltip> ();


			// Tooltip
			tooltip.GetComponent<Button>().onClick.AddListener(OnClickedTooltip);
			// Rewarded
			orderRewarded.GetComponent<Button>().onClick.AddListener(OnClickedRewarded);

			// Rewarded tooltip
			rewardedTooltip.GetComponent<Button> ().onClick.AddListener (OnClickedRewardedTooltip);

			OrderProvider.OnOrdersUpdated += UpdateOrders;
			OrderProvider.OnOrdersUpdated += OnItemCountChanged;

			UiUtils.Order.UpdateOrders();

			Main.GetInstance ().StartCoroutine (updateCoroutine (1f));

			LeanTouch.OnFingerDown += LeanTouch_OnFingerDown;
		}

		void UpdateOrders()
		{
			UiUtils.Order.UpdateOrders();
		}

		void LeanTouch_OnFingerDown(LeanFinger finger)
		{
			// Until both of these tutorial entries are completed, touches never close tooltips.
			if (!ConfigUtils.config.tutorials [1].isCompleted || !ConfigUtils.config.tutorials [2].isCompleted) {
				return;
			}
			PointerEventData pointerData = new PointerEventData (EventSystem.current);
			pointerData.position = finger.ScreenPosition;

			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerData, results);

			// Hits are walked in raycast order. A list item or either tooltip ends the walk, and
			// any other hit before them closes the order tooltip but not the rewarded one. For
			// example, hits [background, tooltip] close it, while [tooltip, background] close
			// nothing.
			if (results.Count > 0) {
				foreach (RaycastResult r in results) {
					if (r.gameObject.GetComponent<ListItemButton> () != null) {
						break;
					}

					if (!r.gameObject.Equals (tooltip.gameObject) && !r.gameObject.Equals(rewardedTooltip.gameObject))
					{
						CloseTooltips (false);
					} else {
						break;
					}
				}
			} else {
				CloseTooltips (false);
			}
		}

		void RegisterButtons() {

			// Clean it up
			UnregisterButtons();

			// Add them
			var list = this.list.GetCurrentListItems();
			foreach (var item in list)
			{
				item.GetComponent<ListItemButton>().OnClickEvent += OnItemClicked;
				registeredList.Add(item.GetComponent<ListItemButton>());
			}
		}

		void OnListItemsCreated() {

			// Moves the timer and rewarded entries to the end and the daily challenge and special
			// offer to the front; because the special offer moves last, it ends up before the
			// daily challenge.
			orderTimer.transform.SetAsLastSibling ();
			orderRewarded.transform.SetAsLastSibling ();


			if (!this.orderTimer.transform.GetChild (0).gameObject.activeInHierarchy) {
				orderTimer.transform.SetAsLastSibling ();

			}


			dailyChallengeItem.transform.SetAsFirstSibling();
			specialOffer.transform.SetAsFirstSibling();
		}

		void OnItemCountChanged() {
			rewardedTooltip.Hide();
		}

		void OnClickedTooltip() {
			// Reads the order from the UI context under the selected item's path. Only a
			// successful tryCompleteQuest animates coins from the tooltip's coin image, closes
			// both tooltips and refreshes the orders.
			OrderData order = UiUtils.uiContext.GetValue<OrderData> (selectedOrder.ContextPath + ".data");
			if (GameServices.GetOrders ().tryCompleteQuest (order.id)) {
				AnimationUtils.CreateCoinCollectionAnimation(order.rewardGold, tooltip.coinImage.position);
				CloseTooltips();
				UiUtils.Order.UpdateOrders();
			}
		}


		void OnScroll() {
			CloseTooltips();
		}

		void UnregisterButtons() {
			foreach (ListItemButton item in registeredList)
			{
				item.OnClickEvent -= OnItemClicked;
			}
			registeredList.Clear();
		}

		void OnItemClicked(ListItemButton item) {

			AnalyticsUtils.SendUIEvent ("order", "ingame_menu");

			// First check if this item is the current and if so this is a close command
			if (selectedOrder != item)
			{
				OpenTooltip(item);
			}
			else
			{
				// Close current
				CloseTooltips();
			}
		}

		/// <summary>
		/// Returns the scroll offset in canvas units that brings the item fully on screen. The item
		/// width goes through the canvas scale factor to pixels, then to world units. The overflow
		/// past an edge is mapped back to pixels and divided by that factor. Positive means it
		/// sticks out left, so content moves right; zero means it fits.
		/// </summary>
		float GetScreenDistanceToBounds(ListItemButton item) {
			float leftEdgeScreenBoundInWorld = Camera.main.ScreenToWorldPoint (new Vector2 (0,0)).x;
			float rightEdgeScreenBoundInWorld = Camera.main.ScreenToWorldPoint (new Vector2 (Screen.width,Screen.height)).x;

			float itemPositionInWorld = item.transform.position.x;

			Vector2 itemSizeOnScreen = item.GetComponent<RectTransform> ().sizeDelta * Main.GetInstance ().menuManager.GetComponent<Canvas> ().scaleFactor;

			float itemSizeInWorld = Camera.main.ScreenToWorldPoint (itemSizeOnScreen).x - leftEdgeScreenBoundInWorld;

			float itemFocusPointInWorldLeft = itemPositionInWorld - (itemSizeInWorld / 2.0f);
			float itemFocusPointInWorldRight = itemPositionInWorld + (itemSizeInWorld / 2.0f);

			if (itemFocusPointInWorldLeft < leftEdgeScreenBoundInWorld) {
				return( Camera.main.WorldToScreenPoint(new Vector3 (leftEdgeScreenBoundInWorld, 0, 0)).x - Camera.main.WorldToScreenPoint(new Vector3 (itemFocusPointInWorldLeft, 0, 0)).x) * (1f / Main.GetInstance().menuManager.GetComponent<Canvas>().scaleFactor);
			} else if (itemFocusPointInWorldRight > rightEdgeScreenBoundInWorld) {
				return (Camera.main.WorldToScreenPoint(new Vector3 (rightEdgeScreenBoundInWorld, 0, 0)).x - Camera.main.WorldToScreenPoint(new Vector3 (itemFocusPointInWorldRight, 0, 0)).x) * (1f / Main.GetInstance().menuManager.GetComponent<Canvas>().scaleFactor);
			}
			return 0;
		}

		/// <summary>
		/// Computes the same overflow as above but leaves it in world units, so the tooltip can be
		/// shifted by the distance the content is about to scroll.
		/// </summary>
		float GetWorldDistanceToBounds(GameObject item) {
			float leftEdgeScreenBoundInWorld = Camera.main.ScreenToWorldPoint (new Vector2 (0,0)).x;
			float rightEdgeScreenBoundInWorld = Camera.main.ScreenToWorldPoint (new Vector2 (Screen.width,Screen.height)).x;

			float itemPositionInWorld = item.transform.position.x;

			Vector2 itemSizeOnScreen = item.GetComponent<RectTransform> ().sizeDelta * Main.GetInstance ().menuManager.GetComponent<Canvas> ().scaleFactor;

			float itemSizeInWorld = Camera.main.ScreenToWorldPoint (itemSizeOnScreen).x - leftEdgeScreenBoundInWorld;

			float itemFocusPointInWorldLeft = itemPositionInWorld - (itemSizeInWorld / 2.0f);
			float itemFocusPointInWorldRight = itemPositionInWorld + (itemSizeInWorld / 2.0f);

			if (itemFocusPointInWorldLeft < leftEdgeScreenBoundInWorld) {
				return leftEdgeScreenBoundInWorld - itemFocusPointInWorldLeft;
			} else if (itemFocusPointInWorldRight > rightEdgeScreenBoundInWorld) {
				return rightEdgeScreenBoundInWorld - itemFocusPointInWorldRight;
			}

			return 0;
		}



		void OpenTooltip(ListItemButton item) {
			selectedOrder = item;

			// Move to target.
			LeanTween.cancel(list.scrollContent.gameObject);
			float pushback = GetScreenDistanceToBounds(item);
			float newPosX = list.scrollContent.GetComponent<RectTransform>().anchoredPosition.x;

			LeanTween.moveX(list.scrollContent.GetComponent<RectTransform>(), newPosX + pushback, .1f);



			Vector3 position = item.transform.position;
			// Places the tooltip where the item will be after the 0.1 second scroll, not where it
			// is now.
			tooltip.Show((position.x + GetWorldDistanceToBounds(item.gameObject)));
			OrderData order = UiUtils.uiContext.GetValue<OrderData> (item.ContextPath + ".data");
			UiUtils.Order.UpdateTooltip (order);
			UiUtils.Order.UpdateOrders (1, order);
		}

		void OnClickedRewarded() {
			// Clicks are ignored while the rewarded entry's first child is inactive.
			if (!this.orderRewarded.transform.GetChild (0).gameObject.activeInHierarchy) {
				return;
			}

			if (!rewardedTooltip.gameObject.activeInHierarchy) {
				rewardedTooltip.Show ();
				AnalyticsUtils.SendUIEvent ("order_generate_menu", "ingame_menu");

			} else { 
				rewardedTooltip.Hide ();
			}
		}

		void CloseTooltips(bool closeRewarded = true) {
			// Clearing selectedOrder lets the next click on the same item open it again; touches
			// elsewhere pass false so the rewarded tooltip stays open.
			UiUtils.Order.UpdateOrders(2, null);
			tooltip.Hide();
			if (closeRewarded) {
				rewardedTooltip.Hide ();
			}
			selectedOrder = null;
		}

		void OnClickedRewardedTooltip() {
			// Both tooltips close before the ad check, so they close even when no video can play;
			// the three orders are generated only in the ad callback.
			CloseTooltips(true);
			if (GameServices.GetAdManager().CanShowRewardedVideo())
			{
                GameServices.GetAdManager().ShowRewardedVideo(() => {
					AnalyticsUtils.SendUIEvent ("rewarded_order_generate", "order_generate_menu");
					GameServices.GetOrders().bulkGenerate(3);
				}); 
			}
		}

		IEnumerator updateCoroutine(float waitTime)
		{
			// Runs every waitTime seconds for as long as Main's coroutine lives, re-applying the
			// sibling order along with the timer.
			var forever = true;
			while (forever) {
				yield return new WaitForSeconds (waitTime);
				UiUtils.Order.UpdateOrderTimer ();

				OnListItemsCreated ();

			}
		}
	}
}
