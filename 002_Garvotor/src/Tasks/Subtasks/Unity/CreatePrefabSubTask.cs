/*
 * Makes a scene object from either an existing Transform or a prefab path. It then positions,
 * scales, parents, resizes and optionally time-destroys the object before publishing its
 * GameObject as prefab. The two sources are handled differently: a prefab loaded through
 * AssetsManager is instantiated at once and that instance is adjusted in place, while an original
 * Transform is cloned later by Instantiate. GetPrefabPath is virtual, so a subclass can change
 * where the path comes from.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using System;
using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class CreatePrefabSubTask : AbstractSubTask
	{
		public CreatePrefabSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			string prefabPath = GetPrefabPath();
			Transform original = TryGetParameterValue<Transform>("original", null);
			object root = TryGetParameterValue<object>("root", null);
			bool resetScale = TryGetParameterValue<bool>("resetScale", false);
            float? destroyTime = null;

            if (HasParameterValue("destroyTime"))
            {
                destroyTime = GetParameterValue<float>("destroyTime");
            }

            Transform originalTransform = null;
            // When original is set, the path is ignored. With neither, nothing is created and the
            // method only yields.
            if(original == null)
            {
                if (!string.IsNullOrEmpty(prefabPath))
                {
                    // This instance is already the final object. The branches below test original,
                    // not originalTransform, so that they do not clone it a second time.
                    originalTransform = (UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab(prefabPath)) as GameObject).transform;
                }
            }
            else
            {
                originalTransform = original;
            }
            
            if(originalTransform != null)
            {
                Transform go = null;
                if (HasParameterValue("position") || HasParameterValue("rotation"))
                {
                    Vector3 position = TryGetParameterValue<Vector3>("position", Vector3.zero);
                    Quaternion rotation = TryGetParameterValue<Quaternion>("rotation", Quaternion.identity);

                    if (original != null)
                    {
                        go = UnityEngine.Object.Instantiate(originalTransform, position, rotation) as Transform;
                    }
                    else
                    {
                        // The freshly loaded instance has no parent at this point, so its
                        // localPosition equals its world position.
                        go = originalTransform;
                        go.localPosition = position;		
                        go.rotation = rotation;
                    }

                    if (TryGetParameterValue<bool>("setLocal", false))
                    {
                        go.localPosition = position;		
                        go.localRotation = rotation;
                    }
                }
                else
                {
                    if (original != null)
                    {
                        go = UnityEngine.Object.Instantiate(originalTransform) as Transform;
                    }
                    else
                    {
                        go = originalTransform;
                    }
                }
			
                if (resetScale)
                {
                    go.localScale = Vector3.one;
				}

				if (root != null)
				{
                    Transform parentTransform = null;
					// Transform is tested first, and because it is also a Component the next
					// branch would give the same parent. Any other type leaves parentTransform
					// null.
					if (root is Transform)
					{
                        parentTransform = root as Transform;
					}
                    else if (root is UnityEngine.Component)
                    {
                        parentTransform = (root as UnityEngine.Component).transform;
                    }
                    else if(root is GameObject)
                    {
                        parentTransform = (root as GameObject).transform;
                    }

                    UnityUtils.AttachToParent(go, parentTransform);
				}

				// rectPosition is read only when present. rectSize falls back to the current
				// sizeDelta, so the size stays the same when only a position is given. The object
				// needs a RectTransform for this branch.
				if (HasParameterValue("rectPosition"))
				{
					Vector3 rectPosition = TryGetParameterValue<Vector3>("rectPosition", Vector3.zero);
					Vector3 rectSize = TryGetParameterValue<Vector3>("rectSize", go.GetComponent<RectTransform>().sizeDelta);
                    go.GetComponent<RectTransform>().anchoredPosition = rectPosition;
                    go.GetComponent<RectTransform>().sizeDelta = rectSize;
				}

                if(destroyTime != null)
                {
                    GameObject.Destroy(go.gameObject, (float)destroyTime);
                }

                // Stores the GameObject, not the Transform, under prefab.
                TrySetParameterValue("prefab", go.gameObject);
            }

			yield return null;
		}



		protected virtual string GetPrefabPath()
		{
            return TryGetParameterValue<string>("path", null);
		}
	}
}
