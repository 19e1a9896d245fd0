/*
 * Instantiates a reward prefab under the root object, optionally shows a blueprint model on its
 * RewardItemView and schedules its destruction, then publishes the new instance as the prefab
 * parameter.
 */
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils.Assets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tasks.Effects {
    public class CreateRewardItemSubTask : AbstractSubTask {
        public CreateRewardItemSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        public override bool AtOnce()
        {
            return true;
        }
        public override IEnumerator Update()
        {
            var prefabPath = GetParameterValue<string>("path");
            var blueprint = TryGetParameterValue<string>("blueprint", null);
            var version = TryGetParameterValue<int>("version", 1);
            var destroy = TryGetParameterValue<float?>("destroyTime", null);
            GameObject root = GetParameterValue<GameObject>("root");

            var newInstance = Object.Instantiate(AssetsManager.LoadPrefab(prefabPath)) as GameObject;
            newInstance.transform.localScale = Vector3.one;
            // SetParent keeps world position, rotation and scale by default, so the unit scale set
            // above is adjusted relative to root, and the local position is zeroed afterwards to
            // place the item at root's origin.
            newInstance.transform.SetParent(root.transform);
            newInstance.transform.localPosition = Vector3.zero;
            var itemView = newInstance.GetComponent<RewardItemView>();
            if(blueprint != null) {
                itemView.ShowModel(blueprint, version);
            }
            // Without destroyTime the instance stays; with a destroyTime of 2 it is destroyed two
            // seconds later.
            if(destroy != null) {
                Object.Destroy(newInstance, (float)destroy);
            }
            TrySetParameterValue("prefab", newInstance);
            yield return null;
        }
    }
}
