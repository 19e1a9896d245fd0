/*
 * Fluent builder that collects title, message, badge number and payload, then produces a
 * Notification; each With method overwrites the stored value and returns the same builder for
 * chaining.
 */
using Newtonsoft.Json.Linq;

namespace Garvotor.Notifications.Domain
{
    public class NotificationBuilder
    {
        private string title;
        private string message;
        private int badgeNumber;
        private JObject payload;

        public static NotificationBuilder New()
        {
            return new NotificationBuilder();
        }

        public NotificationBuilder WithBadgeNumber(int number)
        {
            badgeNumber = number;
            return this;
        }

        public NotificationBuilder WithTitle(string text)
        {
            title = text;
            return this;
        }

        public NotificationBuilder WithMesage(string text)
        {
            message = text;
            return this;
        }

        public NotificationBuilder WithPayload(JObject data)
        {
            payload = data;
            return this;
        }

        public Notification Build()
        {
            // Ticker, small and large image names and sound name are always null here, and values
            // never set stay at their defaults (null strings, badge number 0).
            return new Notification(title, message, badgeNumber, null, null, null, null, payload);
        }
    }
}
