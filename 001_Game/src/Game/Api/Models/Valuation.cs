/*
 * Lists three valuations a caller can give: like, dislike or skip.
 */
namespace Game.Api.Models
{
    public enum Valuation
    {
        Like,
        Dislike,
        Skip
    }
}
