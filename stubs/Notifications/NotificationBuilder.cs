// Stands in for Area730's NotificationBuilder: it gathers what the game sets and builds a Notification of it.
using System;

namespace Area730.Notifications
{
    public class NotificationBuilder
    {
        private readonly Notification notification = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            notification.id = id;
            notification.title = title;
            notification.body = body;
        }

        public NotificationBuilder setDefaults(int defaults)
        {
            notification.defaults = defaults;
            return this;
        }

        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce)
        {
            notification.alertOnlyOnce = alertOnlyOnce;
            return this;
        }

        public NotificationBuilder setAutoCancel(bool autoCancel)
        {
            notification.autoCancel = autoCancel;
            return this;
        }

        public NotificationBuilder setDelay(TimeSpan delay)
        {
            notification.delay = delay;
            return this;
        }

        public NotificationBuilder setTicker(string ticker)
        {
            notification.ticker = ticker;
            return this;
        }

        public NotificationBuilder setLargeIcon(string largeIcon)
        {
            notification.largeIcon = largeIcon;
            return this;
        }

        public NotificationBuilder setSmallIcon(string smallIcon)
        {
            notification.smallIcon = smallIcon;
            return this;
        }

        /// <summary>
        /// Each build returns the same Notification, so a later setter changes what was already
        /// built; Area730's builder makes a new Notification on each build.
        /// </summary>
        public Notification build()
        {
            return notification;
        }
    }
}
