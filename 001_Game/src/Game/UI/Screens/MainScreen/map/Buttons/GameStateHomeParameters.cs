/*
 * Game-state parameters that hold the island to centre on and a challenge result. The result
 * defaults to null and can be replaced later through its public setter.
 */
using Game.GameData;
using Game.Logic;

namespace Game.UI.Screens.MainScreen.map.Buttons
{
    class GameStateHomeParameters : IGameStateParameter
    {
        public GameStateHomeParameters(string centerIsland, ChallengeResult challengeResult = null)
        {
            ChallengeResult = challengeResult;
            CenterIsland = centerIsland;
        }
        public string CenterIsland { get; private set; }

        public ChallengeResult ChallengeResult { get; set; }
    }
}
