/*
 * Read-only challenge record that ties an Id, a blueprint id and version, and a display name to a
 * social friend; it is built from JSON or from explicit values.
 */
using Game.Social;
using SimpleJSON;

namespace Garvotor.Game.UserChallenges
{
    public class SocialChallenge
    {
        public SocialChallenge(JSONNode json)
        {
            Id = json["id"];
            // The whole JSON node, not a child node, is handed to SocialFriendBasic.
            SocialFriend = new SocialFriendBasic(json);
            BlueprintId = json["blueprintId"];
            // SimpleJSON's AsInt gives 0 when the key is missing or not numeric.
            BlueprintVersion = json["blueprintVersion"].AsInt;
            DisplayName = json["displayName"];
        }

        public SocialChallenge(SocialFriend friend, string blueprintId, int blueprintVersion, string displayName, string id)
        {
            Id = id;
            // SocialFriend is assigned to a SocialFriendBasic property, so the language requires
            // it to derive from or convert to SocialFriendBasic.
            SocialFriend = friend;
            BlueprintId = blueprintId;
            BlueprintVersion = blueprintVersion;
            DisplayName = displayName;
        }

        public string Id { get; private set; }

        public SocialFriendBasic SocialFriend { get; private set; }

        public string BlueprintId { get; private set; }

        public int BlueprintVersion { get; private set; }

        public string DisplayName { get; private set; }
    }
}
