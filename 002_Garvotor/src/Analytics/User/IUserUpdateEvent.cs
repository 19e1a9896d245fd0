/*
 * Receiver of the current user info whenever it changes.
 */
namespace Garvotor.Analytics.User
{
    public interface IUserUpdateEvent
    {
        void UpdateUserInfo(UserInfo userInfo);
    }
}
