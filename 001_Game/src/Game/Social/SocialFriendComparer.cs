/*
 * Equality comparer that treats two SocialFriend objects as equal when their social id and network
 * match.
 */
using System.Collections.Generic;

namespace Game.Social
{
    public class SocialFriendComparer : IEqualityComparer<SocialFriend>
    {
        public SocialFriendComparer()
        {
        }

        public bool Equals(SocialFriend x, SocialFriend y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Networks are compared by reference. This works because each network exists as a
            // single shared static instance.
            return x.SocialId.Equals(y.SocialId) && x.SocialNetwork.Equals(y.SocialNetwork);
        }

        public int GetHashCode(SocialFriend obj)
        {
            // A null social id hashes to 0. Its hash is XORed with the network's hash, so friends
            // that are equal always get equal hashes.
            var hashSocialId = obj.SocialId == null ? 0 : obj.SocialId.GetHashCode();
            var hashSocialNetwork = obj.SocialNetwork.GetHashCode();
            return hashSocialId ^ hashSocialNetwork;
        }
    }
}
