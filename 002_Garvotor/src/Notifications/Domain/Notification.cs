/*
 * Notification record whose properties are assigned only by the constructor and then exposed
 * read-only, with a JSON object payload for extra data.
 */
using Newtonsoft.Json.Linq;

namespace Garvotor.Notifications.Domain
{
    public class Notification
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public int BadgeNumber { get; private set; }
        public string Ticker { get; private set; }
        public string SmallImageName { get; private set; }
        public string LargeImageName { get; private set; }
        public string SoundName { get; private set; }
        public JObject Payload { get; private set; }

        /// <summary>
        /// Stores every argument exactly as given without validation, so null strings and a null
        /// payload stay null; NotificationBuilder passes null for ticker, both image names and the
        /// sound name.
        /// </summary>
        public Notification(string title, string message, int badgeNumber, string ticker, string smallImageName,
            string largeImageName, string soundName, JObject payload)
        {
            Title = title;
            Message = message;
            BadgeNumber = badgeNumber;
            Ticker = ticker;
            SmallImageName = smallImageName;
            LargeImageName = largeImageName;
            SoundName = soundName;
            Payload = payload;
        }
    }
}
