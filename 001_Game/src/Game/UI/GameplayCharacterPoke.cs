/*
 * Counts quick taps on the character's face. Three taps, each within 0.4 seconds of the one
 * before, show the next numbered poke line unless a message is already showing.
 */
using Game.Facades;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class GameplayCharacterPoke : MonoBehaviour
    {
        const int MAX_POKE_MESSAGES = 11;
        const int ACTIVATION_COUNT_POKES = 3;
        const float MAX_DIFFERENCE_TIME_BETWEEN_POKES = 0.4f;
        const string ON_POKE_CHARACTER_FACE_TID = "TID_POKE_SCREENY_";

        public Button CharacterFaceBtn;
        public GameplayCharacter Character;

        int _messagesCount;
        int _pokesCount;
        float _difTimeLastPoke;


        void OnPokeCharacterFace()
        {
            CalculatePokeCount();

            if (_pokesCount < ACTIVATION_COUNT_POKES)
                return;

            // The count resets after every activation, even when a showing message blocks the
            // line.
            _pokesCount = 0;

            if (!Character.IsMessageActive())
            {
                PokeSuccess();
            }
        }


        /// <summary>
        /// A tap that comes 0.4 seconds or more after the previous one restarts the count at 1.
        /// </summary>
        void CalculatePokeCount()
        {
            var result = Time.timeSinceLevelLoad - _difTimeLastPoke;

            _pokesCount = result < MAX_DIFFERENCE_TIME_BETWEEN_POKES ? _pokesCount + 1 : 1;

            _difTimeLastPoke = Time.timeSinceLevelLoad;
        }

        void PokeSuccess()
        {
            // The line number climbs from 1 to 11 and then stays at 11, so later pokes repeat the
            // last line.
            _messagesCount = _messagesCount >= MAX_POKE_MESSAGES ? MAX_POKE_MESSAGES : _messagesCount + 1;
            var msg = string.Format("{0}{1}", ON_POKE_CHARACTER_FACE_TID, _messagesCount);
            Character.LoadMessageAndShow(msg, true);
        }
    }
}
