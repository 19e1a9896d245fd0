/*
 * Avatar choices for a user profile, with NONE listed last.
 */
namespace Game.PlayerData
{
    public enum UserAvatar
    {
        AVATAR_A,
        AVATAR_B,
        AVATAR_C,
        AVATAR_D,
        AVATAR_E,
        AVATAR_F,
        NONE
    }
}
