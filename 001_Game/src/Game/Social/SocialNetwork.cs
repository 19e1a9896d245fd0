/*
 * Fixed set of social networks, each with an id and an alias. Each instance adds itself to a
 * static dictionary keyed by id when the static fields initialise. This lets GetById and Values
 * see all three networks without any explicit setup.
 */
using System.Collections.Generic;

namespace Game.Social
{
    public class SocialNetwork
    {
        /// <summary>
        /// This field must stay declared above the network fields: static initialisers run in text
        /// order, and the constructor adds to this dictionary.
        /// </summary>
        private static Dictionary<string, SocialNetwork> register = new Dictionary<string, SocialNetwork>();

        public static readonly SocialNetwork PlayGames = new SocialNetwork("PLAY_GAMES", "PlayGames");
        public static readonly SocialNetwork GameCenter = new SocialNetwork("GAME_CENTER", "GameCenter");
        public static readonly SocialNetwork Facebook = new SocialNetwork("FACEBOOK", "Facebook");

        private SocialNetwork(string id, string alias)
        {
            Id = id;
            Alias = alias;
            // Dictionary.Add throws on a duplicate id, so ids must be unique.
            register.Add(id, this);
        }

        public string Id { get; private set; }

        public string Alias { get; private set; }

        public static SocialNetwork GetById(string id)
        {
            // A null or unknown id returns null instead of throwing.
            return id != null && register.ContainsKey(id) ? register[id] : null;
        }

        public static IEnumerable<SocialNetwork> Values
        {
            get { return register.Values; }
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
