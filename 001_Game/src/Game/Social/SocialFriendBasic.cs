/*
 * Identifies a friend by social id and network; when built from JSON it also reads a game account
 * id.
 */
using SimpleJSON;

namespace Game.Social
{
    public class SocialFriendBasic
    {
        public SocialFriendBasic(string socialId, SocialNetwork socialNetwork)
        {
            SocialId = socialId;
            SocialNetwork = socialNetwork;
        }

        public SocialFriendBasic(JSONNode json)
        {
            UserId = (string) json["accountId"];
            SocialId = (string) json["socialId"];
            // An unknown or missing network id leaves SocialNetwork null, because GetById returns
            // null for it.
            SocialNetwork = SocialNetwork.GetById((string) json["socialNetwork"]);
        }

        public string UserId { get; private set; }

        public string SocialId { get; private set; }

        public SocialNetwork SocialNetwork { get; private set; }

        public bool Equals(SocialFriendBasic friend)
        {
            // Two friends match when their social id and network id agree; the account id is
            // ignored. This throws if either network is null.
            return SocialId == friend.SocialId && SocialNetwork.Id == friend.SocialNetwork.Id;
        }
    }
}
