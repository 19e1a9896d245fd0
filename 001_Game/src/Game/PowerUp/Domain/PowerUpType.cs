/*
 * The power-up kinds used to look up power-ups.
 */
namespace Game.PowerUp.Domain
{
    public enum PowerUpType
    {
        Win,
        Colorless,
        Burst,
        NotHandled
    }
}
