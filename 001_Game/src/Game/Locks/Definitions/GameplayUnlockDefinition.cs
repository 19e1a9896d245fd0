/*
 * Describes gameplay criteria: optional bomb and wrong-voxel counts, a state string, a challenge
 * text id and a game mechanic. All are fixed at construction because every setter is private.
 */
using Garvotor.Locks.Definitions;
using Game.Logic.Gameplay.GameModes;

namespace Game.Locks.Definitions
{
    public class GameplayUnlockDefinition : IUnlockDefinition
    {
        /// <summary>
        /// The two counts are nullable, so either can be left absent. The game mechanic is a plain
        /// value and always carries one.
        /// </summary>
        public GameplayUnlockDefinition(int? bombsUsed, int? wrongVoxels, string state, string challengeTextId,GameMechanics gameMechanic)
        {
            BombsUsed = bombsUsed;
            WrongVoxels = wrongVoxels;
            State = state;
            ChallengeTextId = challengeTextId;
            GameMechanic = gameMechanic;
        }

        public string Name
        {
            get
            {
                return "gameplay";
            }
        }

        public string State
        {
            get;
            private set;
        }

        public int? BombsUsed
        {
            get;
            private set;
        }

        public int? WrongVoxels
        {
            get;
            private set;
        }

        public string ChallengeTextId
        {
            get;
            private set;
        }

        public GameMechanics GameMechanic
        {
            get;
            private set;
        }

        public string ParamsStr
        {
            get
            {
                // A null count formats as empty text. The mechanic is printed through its
                // ToString.
                return string.Format("State {0} - BombsUsed {1} - WrongVoxels {2} - ChallengeTextId {3} - GameMechanic {4}",
                State, BombsUsed, WrongVoxels, ChallengeTextId,GameMechanic.ToString());
            }
        }
    }
}
