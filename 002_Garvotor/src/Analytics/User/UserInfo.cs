/*
 * Holds the user id and properties and raises OnUserInfoUpdated with itself after every change,
 * even when a value is set to what it already was.
 */
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Helper;

namespace Garvotor.Analytics.User
{
    public class UserInfo
    {
        public UserInfo()
        {
            Properties = Properties.Empty;
        }

        public event UserUpdateEvent OnUserInfoUpdated;

        public string Id { get; private set; }

        public Properties Properties { get; private set; }

        public void SetUserId(string userId)
        {
            Id = userId;
            Notify();
        }

        public void UpdateProperty(string key, object value)
        {
            // Mutates the existing dictionary in place, while UpdateProperties swaps in a new
            // Properties built by Merge.
            Properties.Data[key] = value;
            Notify();
        }

        public void UpdateProperties(Properties properties)
        {
            Properties = new Properties(Properties.Data.Merge(properties.Data));
            Notify();
        }

        private void Notify()
        {
            if (OnUserInfoUpdated != null)
                OnUserInfoUpdated(this);
        }
    }
}
