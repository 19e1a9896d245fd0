/*
 * Reasons a command's validation can reject it; LinkSocialCommand, for one, uses NotAllowed.
 */
namespace Game.Api
{
    public enum RejectCause
    {
        NotAllowed,
        CantAfford,
        Locked,
        InvalidState,
        ItemNotFound,
        OutOfStock,
        RarityNotAllowed,
        EmptyName,
        ShortName,
        InvalidAge
    }
}
