/*
 * Main game state contract: its state, map and base button visibility, and hooks for leaving,
 * placement and edit cancel.
 */
namespace Game.Logic
{
    public interface IGameStateMain
    {
        GameState State { get; }
        bool CanShowMapButton { get; }
        bool CanShowBaseButton { get; }
        void BeforeChangeState();
        void OnItemSelectedForPlace(string item);
        void OnTapEditionCancel();
    }
}
