/*
 * Turns a features response body into AvailableFeatures by reading the "features" array and
 * building a Feature from each entry's name, description and active flag. Null or empty text
 * produces an empty feature list without parsing.
 */
using Game.Utils;
using SimpleJSON;
using System.Collections.Generic;

namespace Game.Loading.Tasks
{
    internal class FeatureJsonMapper
    {
        private readonly string FEATURES_KEY = "features";
        private readonly string NAME_KEY = "name";
        private readonly string DESCRIPTION_KEY = "description";
        private readonly string ACTIVE_KEY = "active";


        public FeatureJsonMapper()
        {
        }

        public AvailableFeatures MakeAvaibleFeatures(string responseText)
        {
            if (string.IsNullOrEmpty(responseText))
            {
                return new AvailableFeatures(new List<Feature>());
            }

            List<Feature> features = new List<Feature>();

            JSONNode jsonAvailableFeatures = JSON.Parse(responseText);

            // Entries are added in array order.
            foreach (JSONNode jsonFeature in jsonAvailableFeatures[FEATURES_KEY].AsArray)
                features.Add(MakeFeature(jsonFeature));

            return new AvailableFeatures(features);
        }

        private Feature MakeFeature(JSONNode featureNode)
        {
            // Active is read through AsBool, while name and description are passed as the raw node
            // values.
            return new Feature(featureNode[NAME_KEY], featureNode[DESCRIPTION_KEY], featureNode[ACTIVE_KEY].AsBool);
        }

    }
}
