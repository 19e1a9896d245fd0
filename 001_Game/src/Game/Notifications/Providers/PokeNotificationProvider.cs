/*
 * A SimpleNotificationProvider configured by a day count. The count fills the title and message
 * key patterns, becomes the TimeSpan passed to the base, and goes into the payload id. For
 * example, 7 gives TID_noti_7dayspoke_title, TID_noti_7dayspoke_message and id "7days".
 */
using Newtonsoft.Json.Linq;
using System;

namespace Game.Notifications.Providers
{
    public class PokeNotificationProvider : SimpleNotificationProvider
    {
        private int days;

        public PokeNotificationProvider(int days)
            : base(GetTitleKey(days), GetMessageKey(days),  TimeSpan.FromDays(days))
        {
            this.days = days;
        }

        private static string GetTitleKey(int days)
        {
            return String.Format("TID_noti_{0}dayspoke_title", days);
        }

        private static string GetMessageKey(int days)
        {
            return String.Format("TID_noti_{0}dayspoke_message", days);
        }

        protected override JObject GetPayload()
        {
            JObject payload = base.GetPayload();
            payload.Add("id", String.Format("{0}days", days));

            return payload;
        }
    }
}
