/*
 * Wraps another HypercubeStorage and keeps the last details in memory. Writes go to both. The
 * inner storage is read only while the cache is null, so an empty result is asked for again on the
 * next call.
 */
using Assets.Scripts.Game.Hypercube.Details;

namespace Assets.Scripts.Game.Hypercube.Infrastructure
{
    public class CachedHypercubeStorage : HypercubeStorage
    {
        private readonly HypercubeStorage _hypercubeStorage;
        private HypercubeDetails _hypercubeDetails;

        public CachedHypercubeStorage(HypercubeStorage hypercubeStorage)
        {
            _hypercubeStorage = hypercubeStorage;
        }

        public void Put(HypercubeDetails details)
        {
            _hypercubeDetails = details;
            _hypercubeStorage.Put(details);
        }

        public HypercubeDetails Get()
        {
            if (_hypercubeDetails == null)
            {
                _hypercubeDetails = _hypercubeStorage.Get();
            }
            return _hypercubeDetails;
        }
    }
}
