/*
 * Key-value store of login details that always holds a social id and can hold one payload string.
 */
using System.Collections.Generic;
using Garvotor.Xml.Utils.Collections;

namespace Game.Social
{
    public class SocialDetails
    {
        private readonly IDictionary<string, object> details = new Dictionary<string, object>();

        public SocialDetails(string socialId)
        {
            details.Add("socialId", socialId);
        }

        public string SocialId
        {
            // ToString throws if the id was stored as null.
            get { return details["socialId"].ToString(); }
        }

        public string Payload
        {
            // Returns null when no payload has been added.
            get { return details.GetValueOrDefault("payload", null) as string; }
        }

        public SocialDetails WithPayload(string payload)
        {
            // Dictionary.Add throws if a payload is already present, so this can run only once per
            // instance. It returns this so calls can be chained.
            details.Add("payload", payload);
            return this;
        }
    }
}
