// Stands in for Area730's Notification: what NotificationBuilder.build() gives to scheduleNotification.
using System;

namespace Area730.Notifications
{
    public class Notification
    {
        public int id;
        public string title;
        public string body;
        public int defaults;
        public bool alertOnlyOnce;
        public bool autoCancel;
        public TimeSpan delay;
        public string ticker;
        public string largeIcon;
        public string smallIcon;
    }
}
