/*
 * Instantiates the NotificationsManager prefab, marks the instance to survive scene loads and
 * yields one frame. Nothing else is configured here.
 */
using System.Collections;
using Garvotor.Utils.Assets;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Game.Loading.Tasks
{
    public class InitNotificationsLoadingTask : LoadingTask
    {
        public InitNotificationsLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            GameObject obj = AssetsManager.LoadPrefab("Prefabs/Managers/NotificationsManager");
            GameObject instance = Object.Instantiate(obj);
            Object.DontDestroyOnLoad(instance);

            yield return null;
        }
    }
}
