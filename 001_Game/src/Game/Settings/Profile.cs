/*
 * Settings profiles the game can be configured for: local or production.
 */
namespace Game.Settings
{
    public enum Profile
    {
        Local,
        Prod
    }
}
