/*
 * Adds a delay interval to the base notification, passing every other field unchanged to the base
 * constructor. It keeps the interval so it can be turned into a Date later.
 */
using Garvotor.Notifications.Domain;
using Game.Notifications.Providers;
using Newtonsoft.Json.Linq;
using System;

namespace Game.Notifications
{
	public class ScheduledNotification : Notification
	{
		public TimeSpan ScheduledInterval { get; private set; }

		public ScheduledNotification(
            string title,
            string message,
            int badgeNumber,
            string ticker,
            string smallImageName,
            string largeImageName,
            string soundName,
            JObject payload,
		        TimeSpan scheduledInterval)
			: base(
                title,
                message,
                badgeNumber,
                ticker,
                smallImageName,
                largeImageName,
                soundName,
                payload
            )
		{
			ScheduledInterval = scheduledInterval;
		}

		/// <summary>
		/// Converts the interval on each call through Date.FromCustom. The interval cannot change
		/// after construction because its setter is private.
		/// </summary>
		public Date GetDate()
		{
			return Date.FromCustom(ScheduledInterval);
		}
	}
}
