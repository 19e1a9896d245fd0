/*
 * Sends tagged analytics events and user info to Firebase Analytics. AddEventProvider registers
 * this tagger and subscribes UpdateUserInfo to user updates. Event keys lose spaces and hyphens
 * before logging. User properties are stringified, gender values are shortened, and every key is
 * prefixed with "Fir_".
 */
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;
using Firebase.Analytics;
using System;
using System.Linq;
using Garvotor.Analytics;
using UnityEngine;

namespace Game.Metrics.Taggers
{
    public class CustomFirebaseTagger : IAnalyticsTagger, ITagEvent, IUserUpdateEvent
    {
        
        private IUserPropertyKeys userPropertyKeys;

        public string Id => "firebase";

        /// <summary>
        /// Must be called before any user update arrives, because SetUserProperty reads GENDER from
        /// this object and a null reference throws.
        /// </summary>
        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys)
        {
            this.userPropertyKeys = userPropertyKeys;
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterTagger(this);
            eventProvider.OnUserInfoUpdate(UpdateUserInfo);
        }

        /// <summary>
        /// Spaces and hyphens are stripped, for example "level-start 2" becomes "levelstart2".
        /// </summary>
        public void TagEvent(string eventKey, Properties data)
        {
            FirebaseAnalytics.LogEvent(RemoveSpaces(eventKey), parametersFrom(data));
        }

        private string RemoveSpaces(string str)
        {
            return str.Replace(" ", string.Empty).Replace("-", string.Empty);
        }

        /// <summary>
        /// Each data entry is converted by BuildParameter.From, in enumeration order.
        /// </summary>
        private static Parameter[] parametersFrom(Properties parameters)
        {
            return parameters.Data
                .Select(BuildParameter.From)
                .ToArray();
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            FirebaseAnalytics.SetUserId(userInfo.Id);
            
            foreach (var property in userInfo.Properties.Data)
            {
                SetUserProperty(property.Key, property.Value);
            }
            
        }

        private void SetUserProperty(string key, object value)
        {
            // A null value becomes an empty string so SetUserProperty always receives text.
            string valueStr = value == null ? string.Empty : value.ToString();
            if(key == userPropertyKeys.GENDER)
            {
                valueStr = GetFirebaseGender(valueStr);
            }
            FirebaseAnalytics.SetUserProperty("Fir_"+key, valueStr);
        }

        /// <summary>
        /// Matching ignores case, so "Female" gives "f". Unknown values are returned with their
        /// original casing.
        /// </summary>
        private string GetFirebaseGender(string gender)
        {
            switch (gender.ToLower())
            {
                case "male":
                    return "m";

                case "female":
                    return "f";

                case "other":
                    return "-";

                default:
                    return gender;
            }
        }
        
    }
}
