using System.Collections.Generic;
using Garvotor.Game.UserChallenges;

namespace Game.Data.Player.Collections
{
    public class PlayerUserChallenges
    {
        private readonly List<SocialChallenge> _challenges = new List<SocialChallenge>();

        public void AddAllChallenges(List<SocialChallenge> challenges)
        {
            _challenges.AddRange(challenges);
        }

        public List<SocialChallenge> GetAllUserChallenges()
        {
            return _challenges;
        }
    }
}
