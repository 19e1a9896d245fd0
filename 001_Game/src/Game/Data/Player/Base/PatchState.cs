/*
 * Patch activation states; None is used when the JSON has no state.
 */
namespace Game.Data.Player.Base
{
    public enum PatchState
    {
        None,
        Active
    }
}
