/*
 * Friend entry that adds a display name and a thumbnail URL to the basic id and network.
 */
namespace Game.Social
{
    public class SocialFriend : SocialFriendBasic
    {
        public SocialFriend(string socialId, string name, SocialNetwork socialNetwork, string thumbnailUrl)
            : base(socialId, socialNetwork)
        {
            Name = name;
            ThumbnailUrl = thumbnailUrl;
        }

        /// <summary>
        /// When built from JSON, the name and thumbnail start empty; only the ids and the network
        /// come from the JSON.
        /// </summary>
        public SocialFriend(SimpleJSON.JSONNode json) : base(json)
        {
            Name = string.Empty;
            ThumbnailUrl = string.Empty;
        }

        public string Name { get; private set; }

        public string ThumbnailUrl { get; set; }
    }
}
