/*
 * Pairs a social network with the details gathered at login, exposing the social id and an
 * optional payload.
 */
using Functional.Maybe;

namespace Game.Social
{
    public class SocialCredentials
    {
        private SocialNetwork _network;
        private SocialDetails _socialDetails;

        public SocialCredentials(SocialNetwork network, SocialDetails socialDetails)
        {
            _network = network;
            _socialDetails = socialDetails;
        }

        public SocialNetwork Network
        {
            get { return _network; }
        }

        public string SocialId
        {
            get { return _socialDetails.SocialId; }
        }

        public Maybe<string> Payload
        {
            // A missing payload becomes an empty Maybe instead of a null string, so callers must
            // check HasValue.
            get { return _socialDetails.Payload.ToMaybe(); }
        }
    }
}
