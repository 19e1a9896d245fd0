/*
 * Answers whether a named feature is on. Unknown names count as inactive, and when names repeat,
 * only the first match decides.
 */
using System.Collections.Generic;

namespace Game.Loading.Tasks
{
    public class AvailableFeatures
    {
        private readonly List<Feature> features;

        public AvailableFeatures(List<Feature> features)
        {
            this.features = features;
        }

        public bool IsActive(string name)
        {
            var feature = features.Find(f => f.Name == name);
            return feature != null && feature.Active;
        }
    }
}
