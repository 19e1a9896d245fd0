using System;
using System.Collections.Generic;

namespace Game.Notifications.Providers
{
    /// <summary>
    /// Source of scheduled local notifications that raises an event when they change.
    /// </summary>
    public interface ILocalNotificationProvider
    {
        event EventHandler<EventArgs> notificationChanged;

        IEnumerable<ScheduledNotification> GetNotifications();
    }
}
