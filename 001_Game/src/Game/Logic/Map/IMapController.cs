/*
 * Scrolls the map to a given stage of an island over a duration.
 */
namespace Game.Logic.Map
{
    public interface IMapController
    {
        void ScrollToStage(int islandNumber, int stageNumber, float duration, bool forceXToZero);
    }
}
