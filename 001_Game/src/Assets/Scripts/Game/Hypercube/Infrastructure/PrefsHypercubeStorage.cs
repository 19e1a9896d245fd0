/*
 * Saves the details as JSON under one fixed key in an IStorage and reads them back the same way.
 */
using Assets.Scripts.Game.Hypercube.Details;
using Game.Utils.Storage;
using Newtonsoft.Json;

namespace Assets.Scripts.Game.Hypercube.Infrastructure
{
    public class PrefsHypercubeStorage : HypercubeStorage
    {
        private const string Key = "HypercubeStorageKey";
        private readonly IStorage _storage;

        public PrefsHypercubeStorage(IStorage storage)
        {
            _storage = storage;
        }

        public void Put(HypercubeDetails details)
        {
            var serializedPrefs = JsonConvert.SerializeObject(details);
            _storage.SetString(Key, serializedPrefs);
        }

        public HypercubeDetails Get()
        {
            var serializedPrefs = _storage.GetString(Key, string.Empty);
            // A missing or empty value yields null, which HypercubeService treats as a first run
            // and replaces with its starting tries.
            if (string.IsNullOrEmpty(serializedPrefs))
            {
                return null;
            }
            
            var result = JsonConvert.DeserializeObject<HypercubeDetails>(serializedPrefs);

            return result;
        }
    }
}
