// Stands in for Area730's Android local notifications plugin: it logs and keeps what is scheduled (one per id, as the
// phone does), logs and drops what is cancelled, and never shows anything.
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    public static class AndroidNotifications
    {
        public static readonly List<Notification> scheduled = new List<Notification>();

        public static void scheduleNotification(Notification notification)
        {
            Debug.Log(string.Format("[Notifications] scheduled {0} in {1}: {2}", notification.id, notification.delay, notification.title));
            scheduled.RemoveAll(n => n.id == notification.id);
            scheduled.Add(notification);
        }

        public static void cancelNotification(int id)
        {
            Debug.Log("[Notifications] cancelled " + id);
            scheduled.RemoveAll(n => n.id == id);
        }

        // Clears the notifications shown in the phone's bar; none is ever shown here, and the scheduled ones stay.
        public static void clearAll()
        {
        }
    }
}
