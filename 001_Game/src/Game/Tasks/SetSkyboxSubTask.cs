/*
 * Replaces the scene's skybox with a material loaded through AssetsManager from the "path"
 * parameter, then logs the path.
 */
using System.Collections;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using RenderSettings = UnityEngine.RenderSettings;
using Material = UnityEngine.Material;
using Garvotor.Utils.Assets;
using ParametersDictionary = System.Collections.Generic.Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter>;

namespace Game.Tasks
{
    public class SetSkyboxSubTask : AbstractSubTask
    {
        public SetSkyboxSubTask(ParametersDictionary parameters)
            : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            string materialPath = TryGetParameterValue<string>("path", null);
            // A missing or empty path gives null, which clears RenderSettings.skybox rather than
            // keeping the current one. Leaving the parameter out therefore removes the skybox.
            Material mat = !string.IsNullOrEmpty(materialPath) ? AssetsManager.Load<Material>(materialPath) : null;
            RenderSettings.skybox = mat;
            UnityEngine.Debug.LogFormat("Setskybox {0}", materialPath);

            yield return null;
        }
    }
}
