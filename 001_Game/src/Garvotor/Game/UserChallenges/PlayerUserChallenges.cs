/*
 * Accumulates SocialChallenge objects, keeping at most one per Id.
 */
using System.Collections.Generic;

namespace Garvotor.Game.UserChallenges
{
    public class PlayerUserChallenges
    {
        private readonly List<SocialChallenge> _challenges = new List<SocialChallenge>();

        public void AddAllChallenges(IEnumerable<SocialChallenge> challenges)
        {
            foreach (var challenge in challenges)
            {
                // Each check scans the stored list, including challenges added earlier in the same
                // call, so the first challenge with a given Id wins.
                if (!_challenges.Exists(known => known.Id == challenge.Id))
                    _challenges.Add(challenge);
            }
        }

        public List<SocialChallenge> GetAllUserChallenges()
        {
            // The stored list itself is returned, so callers that change it change this object's
            // contents.
            return _challenges;
        }
    }
}
