/*
 * Fixed sequence of mechanics for a player's first hypercubes, indexed by how many have been
 * played.
 */
using System.Collections.Generic;

namespace Game.Logic.Gameplay.GameModes {
    public class GameModeInitialList {
        private static List<GameMechanics> InitialList = new List<GameMechanics>(){
            GameMechanics.Normal,
            GameMechanics.Normal,
            GameMechanics.Tornado,
            GameMechanics.Normal,
            GameMechanics.Lump,
            GameMechanics.Tornado,
            GameMechanics.Normal,
            GameMechanics.Storm,
            GameMechanics.Lump,
            GameMechanics.Leak,
            GameMechanics.Normal
        };

        /// <summary>
        /// Example: a count of 2 returns Tornado, and 11 or more returns null. A negative count
        /// makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public static GameMechanics? GetGameModeByHypercubesPlayed(int quantity) {
            return quantity >= InitialList.Count ? (GameMechanics?) null : InitialList[quantity];
        }
    }
}
