/*
 * Loads the local properties text asset, parses it into a Properties object and hands the result
 * to LocalProperties. A static flag skips this work on later runs after one has succeeded.
 */
using System.Collections;
using System.IO;
using Game.Settings;
using Game.Utils.Collections;
using Garvotor.Utils.Assets;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Game.Loading
{
    public class LoadPropertiesLoadingTask : LoadingTask
    {
        private const string PATH = "Data/local.properties.txt";

        public LoadPropertiesLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            if (done) yield break;

            var asset = AssetsManager.Load<TextAsset>(PATH);
            // A missing file is only logged; done stays false, so a later instance tries again.
            if (asset == null) {
                Debug.LogFormat("File {0} not found", PATH);
                yield break;
            }

            // Gives up one frame between loading the asset and parsing it.
            yield return null;
            var properties = new Properties();

            using (TextReader reader = new StringReader(asset.text)) {
                properties.Load(reader);
            }

            LocalProperties.SetProperties(properties);
            done = true;
        }

        protected static bool done = false;
    }
}
