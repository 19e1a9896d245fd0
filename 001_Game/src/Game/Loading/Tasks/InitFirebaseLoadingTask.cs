/*
 * Instantiates the FirebaseManager prefab, marks the instance to survive scene loads and yields
 * one frame. Nothing else is configured here.
 */
using System.Collections;
using Garvotor.Utils.Assets;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Game.Loading.Tasks
{
    public class InitFirebaseLoadingTask : LoadingTask
    {
        public InitFirebaseLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            GameObject obj = AssetsManager.LoadPrefab("Prefabs/Managers/FirebaseManager");
            GameObject instance = Object.Instantiate(obj);
            Object.DontDestroyOnLoad(instance);

            yield return null;
        }
    }
}
