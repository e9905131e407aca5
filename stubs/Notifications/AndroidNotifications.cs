// Stands in for Area730's Android local notifications plugin: it keeps what is scheduled (one per id, as the
// phone does), drops what is cancelled, and never shows anything.
using System.Collections.Generic;

namespace Area730.Notifications
{
    public static class AndroidNotifications
    {
        public static readonly List<Notification> scheduled = new List<Notification>();

        public static void scheduleNotification(Notification notification)
        {
            cancelNotification(notification.id);
            scheduled.Add(notification);
        }

        public static void cancelNotification(int id)
        {
            scheduled.RemoveAll(n => n.id == id);
        }

        // Clears the notifications shown in the phone's bar; none is ever shown here, and the scheduled ones stay.
        public static void clearAll()
        {
        }
    }
}
