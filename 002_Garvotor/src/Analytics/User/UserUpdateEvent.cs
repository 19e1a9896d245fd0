/*
 * Callback signature invoked with the user info after it changes.
 */
namespace Garvotor.Analytics.User
{
    public delegate void UserUpdateEvent(UserInfo userInfo);
}
