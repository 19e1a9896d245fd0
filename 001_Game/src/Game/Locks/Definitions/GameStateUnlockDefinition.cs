/*
 * Stores a game-state name plus an island string, both set once in the constructor, under the
 * fixed name "gameState".
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class GameStateUnlockDefinition : IUnlockDefinition
    {
        public GameStateUnlockDefinition(string gameStateName, string island)
        {
            GameStateName = gameStateName;
            Island = island;
        }

        public string Name
        {
            get
            {
                return "gameState";
            }
        }

        public string  Island
        {
            get;
            protected set;
        }

        public string GameStateName
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                // Only the game-state name appears here; the island is not included in the
                // summary.
                return string.Format("GameStateName {0}", GameStateName);
            }
        }
    }
}
