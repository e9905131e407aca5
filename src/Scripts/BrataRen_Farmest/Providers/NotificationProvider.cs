/*
 * Schedules Android local notifications while the game is away and cancels them when it returns.
 * Init loads the enabled setting (default on) and the stored fire times, then subscribes to pause.
 * Pausing with notifications enabled schedules reminders after 1, 3 and 7 days, plus orders-ready
 * and harvest-ready ones when those apply; any other pause callback cancels pending ones. Each
 * scheduled time is kept in a field and written to the DB on Destroy, so a later run can tell
 * which notifications are still pending.
 */
using System;
using System.Collections.Generic;

using BrataRen.Farmest;
using BrataRen.Framework.Services;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Context;

using Area730.Notifications;

using UnityEngine;

using Entitas;

internal class NotificationProvider : INotification, IProvider, IService {
	private bool _isEnabled;
	/// <summary>
	/// Changing the value persists it and cancels pending notifications; enabling schedules nothing
	/// until the next pause or Destroy.
	/// </summary>
	public bool isEnabled {
		get {
			return _isEnabled;
		}
		set {
			Debug.Log(value + " " + isEnabled);
			if( value != _isEnabled ) {
				Debug.Log("[NotificationProvider] " + (value ? "Enabling" : "Disabling") + " notifications!");
				_isEnabled = value;
				GameServices.GetDB().SetBool(SettingsType.NOTIFICATIONS_ENABLED.ToString(), value, true);
				CancelAll();
			}
		}
	}

	// Notification ids
	private const int ID_1D_NOTIFICATION = 1;
	private const int ID_3D_NOTIFICATION = 3;
	private const int ID_7D_NOTIFICATION = 7;
	private const int ID_ORDERS_READY_NOTIFICATION = 10;
	private const int ID_HARVEST_READY_NOTIFICATION = 100;

	// Notification ids dates
	private long day1timestamp = 0;
	private long day3timestamp = 0;
	private long day7timestamp = 0;
	private long ordersReadyTimestamp = 0;
	private long harvestReadyTimestamp = 0;

	// Notification triggers in minutes
	private const double d1NotificationMinutes = 1440.0;
	private const double d3NotificationMinutes = 4320.0;
	private const double d7NotificationMinutes = 10080.0;

	// DB keys
	private const string KEY_D1_TIMESTAMP = "n_day1timestamp";
	private const string KEY_D3_TIMESTAMP = "n_day3timestamp";
	private const string KEY_D7_TIMESTAMP = "n_day7timestamp";
	private const string KEY_ORDERS_READY_TIMESTAMP = "n_ordersReadyTimestamp";
	private const string KEY_HARVEST_READY_TIMESTAMP = "n_harvestReadyTimestamp";

	// Public
	public void RegisterNotificationService() {

	}

	#region IService
	public void Awake() {

	}

	public void Start() {

	}
	#endregion

	#region IProvider
	/// <summary>
	/// The stored fire times are read before StartService calls CancelAll, so notifications
	/// scheduled in an earlier run can still be cancelled on launch.
	/// </summary>
	public void Init() {
		_isEnabled = GameServices.GetDB().GetBool(SettingsType.NOTIFICATIONS_ENABLED.ToString(), true);

		day1timestamp = GameServices.GetDB().GetLong(KEY_D1_TIMESTAMP, 0);
		day3timestamp = GameServices.GetDB().GetLong(KEY_D3_TIMESTAMP, 0);
		day7timestamp = GameServices.GetDB().GetLong(KEY_D7_TIMESTAMP, 0);
		ordersReadyTimestamp = GameServices.GetDB().GetLong(KEY_ORDERS_READY_TIMESTAMP, 0);
		harvestReadyTimestamp = GameServices.GetDB().GetLong(KEY_HARVEST_READY_TIMESTAMP, 0);

		AndroidNotifications.clearAll();
		StartService();
	}

	private void StartService() {
		CancelAll();
		SceneAttachment.AddPauseListener(OnPause);
	}

	/// <summary>
	/// Order matters: notifications are rescheduled before the fields are saved, since
	/// SetNotifications overwrites the fire times that get stored.
	/// </summary>
	public void Destroy() {
		SceneAttachment.RemovePauseListener(OnPause);

		CancelAll();
		if(_isEnabled)
			SetNotifications();

		GameServices.GetDB().SetLong(KEY_D1_TIMESTAMP, day1timestamp, true);
		GameServices.GetDB().SetLong(KEY_D3_TIMESTAMP, day3timestamp, true);
		GameServices.GetDB().SetLong(KEY_D7_TIMESTAMP, day7timestamp, true);
		GameServices.GetDB().SetLong(KEY_ORDERS_READY_TIMESTAMP, ordersReadyTimestamp, true);
		GameServices.GetDB().SetLong(KEY_HARVEST_READY_TIMESTAMP, harvestReadyTimestamp, true);
	}

	/// <summary>
	/// Each reminder picks a random body; UnityEngine.Random.Range with int bounds excludes the
	/// upper bound, so any index from 0 to Count - 1 can come out. Times are the current UTC time
	/// plus a span, and each fire time is recorded before scheduling.
	/// </summary>
	public void SetNotifications() {
		List<string> notificationBodies = new List<string>();
		notificationBodies.Add("Your farm awaits!");
		notificationBodies.Add("A new day dawns on your farm. Come collect today's produce!");
		notificationBodies.Add("It's a new day in Merge Farm. Your farm needs harvesting!");

		DateTime date1 = DateTime.UtcNow + new System.TimeSpan(1, 0, 0, 0);
		day1timestamp = Util.GetTimestampFromDateTime(date1);
		SetTimedNotification(date1, notificationBodies[UnityEngine.Random.Range(0, notificationBodies.Count)], ID_1D_NOTIFICATION);

		notificationBodies = new List<string>();
		notificationBodies.Add("You're losing time! Come harvest your crops so they can grow more produce!");
		notificationBodies.Add("Your plants are waiting for you! Come!");
		notificationBodies.Add("Daylight is burning! Collect your produce so your plants can keep growing!");

		DateTime date3 = DateTime.UtcNow + new System.TimeSpan(3, 0, 0, 0);
		day3timestamp = Util.GetTimestampFromDateTime(date3);
		SetTimedNotification(date3, notificationBodies[UnityEngine.Random.Range(0, notificationBodies.Count)], ID_3D_NOTIFICATION);

		notificationBodies = new List<string>();
		notificationBodies.Add("It's been a while since you've looked after your farm. Come check out how your plants are doing!");
		notificationBodies.Add("Your plants haven't seen you in over a week. They can't keep producing without your help!");
		notificationBodies.Add("Plants are living things, too. Come look after your crops to collect more produce!");
		notificationBodies.Add("Your crops are still waiting to be harvested!");

		DateTime date7 = DateTime.UtcNow + new System.TimeSpan(7, 0, 0, 0);
		day7timestamp = Util.GetTimestampFromDateTime(date7);
		SetTimedNotification(date7, notificationBodies[UnityEngine.Random.Range(0, notificationBodies.Count)], ID_7D_NOTIFICATION);

		// Orders ready notification
		TimeSpan? ordersCooldown = GameServices.GetOrders().getCooldownUntilFullOrNull();
		// A null cooldown skips the orders-ready notification and leaves its previous timestamp as
		// it was.
		if(ordersCooldown.HasValue) {
			notificationBodies = new List<string>();
			notificationBodies.Add("Orders are in! Come sell your crops to earn some gold!");
			notificationBodies.Add("You have new orders! Come fill them to buy more crops!");
			notificationBodies.Add("There are new orders to complete! Fill them to grow your farm!");

			DateTime dateOrdersReady = DateTime.UtcNow + ordersCooldown.Value;
			ordersReadyTimestamp = Util.GetTimestampFromDateTime(dateOrdersReady);
			SetTimedNotification(dateOrdersReady, notificationBodies[UnityEngine.Random.Range(0, notificationBodies.Count)], ID_ORDERS_READY_NOTIFICATION);
		}

		// Harvest ready notification
		float fillTime = CropUtils.GetLongestRemainingFillTime();
		// fillTime is in seconds; zero or less means nothing is still filling, so no harvest
		// notification is set.
		if(fillTime > 0) {
			TimeSpan fillTimeSpan = TimeSpan.FromSeconds(fillTime);
			notificationBodies = new List<string>();
			notificationBodies.Add("Come collect your produce! All of your plants are ready for harvest.");
			notificationBodies.Add("Your plants are ready for harvest! Collect your earnings to keep growing!");
			notificationBodies.Add("It's harvest time! Come collect the fruits of your labours!");

			DateTime dateHarvestReady = DateTime.UtcNow + fillTimeSpan;
			harvestReadyTimestamp = Util.GetTimestampFromDateTime(dateHarvestReady);
			SetTimedNotification(dateHarvestReady, notificationBodies[UnityEngine.Random.Range(0, notificationBodies.Count)], ID_HARVEST_READY_NOTIFICATION);
		}
	}
	#endregion

	// Listeners
	public void OnPause(bool pauseStatus) {
		// Pausing with notifications on schedules them; resuming, or pausing while disabled,
		// cancels pending ones.
		if(pauseStatus == true && isEnabled == true) {
			SetNotifications();
		}
		else
			CancelAll();
	}

	// Private
	[System.Diagnostics.Conditional("UNITY_IPHONE")]
	private void ClearBadge() {
	}

	/// <summary>
	/// Cancels only ids whose recorded time is still ahead of Util.GetTime() and zeroes them; times
	/// in the past or zero are left alone.
	/// </summary>
	private void CancelAll() {
		if(day1timestamp > Util.GetTime()) {
			AndroidNotifications.cancelNotification(ID_1D_NOTIFICATION);
			day1timestamp = 0;
		}
		
		if(day3timestamp > Util.GetTime()) {
			AndroidNotifications.cancelNotification(ID_3D_NOTIFICATION);
			day3timestamp = 0;
		}
		
		if(day7timestamp > Util.GetTime()) {
			AndroidNotifications.cancelNotification(ID_7D_NOTIFICATION);
			day7timestamp = 0;
		}

		if(ordersReadyTimestamp > Util.GetTime()) {
			AndroidNotifications.cancelNotification(ID_ORDERS_READY_NOTIFICATION);
			ordersReadyTimestamp = 0;
		}

		if(harvestReadyTimestamp > Util.GetTime()) {
			AndroidNotifications.cancelNotification(ID_HARVEST_READY_NOTIFICATION);
			harvestReadyTimestamp = 0;
		}
	}

	/// <summary>
	/// The title is the application's product name, and the delay is the target minus the current
	/// UTC time.
	/// </summary>
	private void SetTimedNotification(DateTime targetTime, string body, int id) {
		string title = Application.productName;

		NotificationBuilder nb = new NotificationBuilder(id, title, body);
		nb.setDefaults(-1)
			.setAlertOnlyOnce(true)
			.setAutoCancel(true)
			.setDelay(targetTime.Subtract(DateTime.UtcNow))
			.setTicker(body)
			.setLargeIcon("ic_launcher")
			.setSmallIcon("ic_stat_basket");
		AndroidNotifications.scheduleNotification(nb.build());
	}
}
