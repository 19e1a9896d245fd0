/*
 * Loads a blueprint through BlueprintsManager in a coroutine and shows it as a model preview,
 * logging a warning when the blueprint cannot be fetched.
 */
using System.Collections;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game
{
    public class RewardItemView : MonoBehaviour
    {
        public Transform ModelContainer;
        public Transform HiddenContainer;

        private ModelPreview _preview;

        public void ShowModel(string blueprintId, int version)
        {
            // Each call starts a separate coroutine; earlier loads are not stopped.
            StartCoroutine(LoadAndShow(blueprintId, version));
        }

        private IEnumerator LoadAndShow(string blueprintId, int version)
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(blueprintId, version);
            yield return getBlueprint;
            if (!getBlueprint.Success)
            {
                Debug.LogWarningFormat("Reward model {0} not available: {1}", blueprintId, getBlueprint.ErrorMessage);
                yield break;
            }
            // The preview is created once and reused; a missing HiddenContainer or ModelContainer
            // falls back to this object's transform.
            if (_preview == null)
            {
                _preview = new ModelPreview(HiddenContainer != null ? HiddenContainer : transform);
            }
            _preview.Create(getBlueprint.Data, ModelContainer != null ? ModelContainer : transform);
        }
    }
}
