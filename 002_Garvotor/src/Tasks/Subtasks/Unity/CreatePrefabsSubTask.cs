/*
 * Instantiates count copies of one named prefab, then places, scales, parents and optionally
 * time-destroys each, and publishes them as a Transform array under prefabs. Placement comes from
 * per-index arrays when initialPositions or initialRotations exist. Otherwise it comes from a
 * single shared initialPosition and initialRotation, or else from the prefab as loaded.
 * GetPosition and GetRotation accept a raw Vector3 or Quaternion, or anything GetTransform can
 * turn into a Transform, whose world pose is then read.
 */
using UnityEngine;
using System.Collections;
using Garvotor.Tasks.Parameter;
using System.Collections.Generic;
using Garvotor.Utils.Assets;


namespace Garvotor.Tasks.Subtasks.Unity
{
	public class CreatePrefabsSubTask : AbstractSubTask
	{
		public CreatePrefabsSubTask (Dictionary<string, ITaskParameter> parameters) : base (parameters) {}


		public override bool AtOnce()
		{
			return true;
		}


		public override IEnumerator Update()
		{
			// count defaults to 1. A count of zero yields an empty array and creates no instances.
			int count = TryGetParameterValue<int>("count", 1);
			string prefabName = GetPrefabName();
			object root = TryGetParameterValue<object>("root", null);
			bool resetScale = TryGetParameterValue<bool>("resetScale", false);
			float? destroyTime = null;

		    if (HasParameterValue("destroyTime"))
		    {
                destroyTime = GetParameterValue<float>("destroyTime"); 
		    }

            Transform[] children = new Transform[count];
			for (int i = 0; i < count; i++)
			{
				Transform go = GameObject.Instantiate(AssetsManager.LoadPrefab(prefabName)).transform;

				// The per-index arrays are indexed by i, so each array that is present needs at
				// least count entries. A missing array gives zero or identity for every copy.
				if (HasParameterValue("initialPositions") || HasParameterValue("initialRotations"))
				{
                    object[] initialPositions = TryGetParameterValue<object[]>("initialPositions", null);
                    object[] initialRotations = TryGetParameterValue<object[]>("initialRotations", null);
					// For example, initialPositions holding a Vector3 and then a Transform sets
					// copy 0 to that vector and copy 1 to the Transform's world position at this
					// moment.
					go.position = (initialPositions == null) ? Vector3.zero : GetPosition(initialPositions[i]);
					go.rotation = (initialRotations == null) ? Quaternion.identity : GetRotation(initialRotations[i]);
				}
                else if (HasParameterValue("initialPosition") || HasParameterValue("initialRotation"))
				{
                    go.position = TryGetParameterValue<Vector3>("initialPosition", Vector3.zero);
                    go.rotation = TryGetParameterValue<Quaternion>("initialRotation", Quaternion.identity);
				}

				if (resetScale)
				{
					go.localScale = Vector3.one;
				}

				children[i] = go;

				if (root != null)
				{
					// A Transform[] root pairs copy i with parent i, so it also needs count
					// entries. A single Component or GameObject parents every copy under the same
					// object.
					if (root is Transform[])
					{
						UnityUtils.AttachToParent(children[i], (root as Transform[])[i]);
					}
					else if (root is Component)
					{
						UnityUtils.AttachToParent(children[i], (root as Component).transform);
					}	
					else if (root is GameObject)
					{
						UnityUtils.AttachToParent(children[i], (root as GameObject).transform);
					}						
				}

                if (destroyTime != null)
                {
                    GameObject.Destroy(children[i].gameObject, (float)destroyTime);
                }
			}

			SetParameterValue("prefabs", children);

			yield return null;
		}



		protected virtual string GetPrefabName()
		{
			return GetParameterValue<string>("prefabName");
		}

		/// <summary>
		/// An unusable entry, whether null or of an unsupported type, falls back to the origin;
		/// GetRotation likewise falls back to identity.
		/// </summary>
		private Vector3 GetPosition(object source)
		{
			if (source != null)
			{
				if (source is Vector3)
				{
					return (Vector3) source;
				}
				else
				{
					Transform transform = GetTransform(source);
					if (transform != null)
					{
						return transform.position;
					}
				}
			}
			
			return Vector3.zero;
		}

		private Quaternion GetRotation(object source)
		{
			if (source != null)
			{
				if (source is Quaternion)
				{
					return (Quaternion) source;
				}
				else
				{
					Transform transform = GetTransform(source);
					if (transform != null)
					{
						return transform.rotation;
					}					
				}
			}
			
			return Quaternion.identity;			
		}

		/// <summary>
		/// Transform is tested before Component, and both give the same result. Any other type
		/// returns null.
		/// </summary>
		private Transform GetTransform(object source)
		{
			Transform transform = null;
			if (source != null)
			{
				if (source is Transform)
				{
					transform = (Transform) source;
				}
				else if (source is GameObject)
				{
					transform = (source as GameObject).transform;
				}
				else if (source is Component)
				{
					transform = (source as Component).transform;
				}
			}

			return transform;
		}
	}
}
