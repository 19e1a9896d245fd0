/*
 * Stores the name of one feature, set at construction, under the fixed name "feature". The summary
 * echoes that feature name.
 */
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class FeatureUnlockDefinition : IUnlockDefinition
    {
        public FeatureUnlockDefinition(string featureName)
        {
            FeatureName = featureName;
        }

        public string Name
        {
            get
            {
                return "feature";
            }
        }

        public string FeatureName
        {
            get;
            protected set;
        }

        public string ParamsStr
        {
            get
            {
                return string.Format("FeatureName {0}", FeatureName);
            }
        }
    }
}
