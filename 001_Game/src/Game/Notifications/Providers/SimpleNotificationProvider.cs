/*
 * Builds one local notification whose title and message are localized from stored keys, with a
 * small JSON payload and a fixed delay. GetNotifications is an iterator, so the text lookup and
 * the construction run only when the sequence is enumerated. Subclasses can change the payload by
 * overriding GetPayload.
 */
using Garvotor.Notifications.Domain;
using Garvotor.Utils;
using Game.Localization;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Game.Notifications.Providers
{
  public class SimpleNotificationProvider : ILocalNotificationProvider
  {
    public event EventHandler<EventArgs> notificationChanged;
    string titleKey;
		string messageKey;
		TimeSpan interval;


		public SimpleNotificationProvider(string titleKey, string messageKey, TimeSpan interval)
		{
			this.titleKey = titleKey;
			this.messageKey = messageKey;
			this.interval = interval;
		}

		/// <summary>
		/// Yields exactly one notification, and looks both keys up again on each enumeration.
		/// </summary>
		public IEnumerable<ScheduledNotification> GetNotifications()
		{
			string title = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(titleKey);
			string message = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(messageKey);
			yield return GetNotification(title, message, GetPayload());
		}

		/// <summary>
		/// The base payload is an object with one field, "type", set to "local".
		/// </summary>
		protected virtual JObject GetPayload()
		{
			var payload = new JObject();
			payload.Add("type", "local");
			return payload;
		}

		private TimeSpan GetDate()
		{
			return interval;
		}

		private ScheduledNotification GetNotification(string title, string message, JObject payload)
		{
			// The badge number is 1, and the ticker, image and sound names stay null.
			var notification = new ScheduledNotification(
			  title,
			  message,
			  1,
			  null,
			  null,
			  null,
			  null,
			  payload,
			  GetDate());

			return notification;
		}
	}
}
