/*
 * Gender options for a user profile; NONE is the default value.
 */
namespace Game.PlayerData
{
    public enum UserGender
    {
        NONE,
        MALE,
        FEMALE
    }
}
