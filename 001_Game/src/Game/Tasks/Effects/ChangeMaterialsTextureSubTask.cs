/*
 * Assigns one texture as the main texture of every material in the materialsList parameter.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.Tasks.Effects
{
    public class ChangeMaterialsTextureSubTask : AbstractSubTask
    {
        public ChangeMaterialsTextureSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            // A texture passed directly takes precedence; only when it is absent or null is the
            // texture loaded from the required path parameter through AssetsManager.
            var texture = TryGetParameterValue<Texture>("texture", null);
            if (texture == null)
            {
                string path = GetParameterValue<string>("path");
                texture = Garvotor.Utils.Assets.AssetsManager.Load<Texture>(path);
            }
            
            var materialsList = GetParameterValue<List<Material>>("materialsList");

            foreach (var material in materialsList)
            {
                // Materials are shared references, so every renderer using one of them shows the
                // change.
                material.mainTexture = texture;
            }

            yield return null;
        }
    }
}
