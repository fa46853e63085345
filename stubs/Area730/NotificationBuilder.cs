// Stand-in for the Area730 Android notifications plugin's builder (Area730.Notifications.NotificationBuilder).
namespace Area730.Notifications
{
    public class NotificationBuilder
    {
        private readonly Notification _notification = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            _notification.Id = id;
            _notification.Title = title;
            _notification.Body = body;
        }

        public NotificationBuilder setDefaults(int defaults)
        {
            _notification.Defaults = defaults;
            return this;
        }

        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce)
        {
            _notification.AlertOnlyOnce = alertOnlyOnce;
            return this;
        }

        /// <summary>
        /// The delay is in milliseconds.
        /// </summary>
        public NotificationBuilder setDelay(long delay)
        {
            _notification.Delay = delay;
            return this;
        }

        public NotificationBuilder setRepeating(bool repeating)
        {
            _notification.Repeating = repeating;
            return this;
        }

        public NotificationBuilder setAutoCancel(bool autoCancel)
        {
            _notification.AutoCancel = autoCancel;
            return this;
        }

        public NotificationBuilder setLargeIcon(string largeIcon)
        {
            _notification.LargeIcon = largeIcon;
            return this;
        }

        public NotificationBuilder setSmallIcon(string smallIcon)
        {
            _notification.SmallIcon = smallIcon;
            return this;
        }

        public Notification build()
        {
            return _notification.Copy();
        }
    }

    public class Notification
    {
        public int Id;
        public string Title;
        public string Body;
        public int Defaults;
        public bool AlertOnlyOnce;
        public long Delay;
        public bool Repeating;
        public bool AutoCancel;
        public string LargeIcon;
        public string SmallIcon;

        internal Notification Copy()
        {
            return (Notification)MemberwiseClone();
        }
    }
}
