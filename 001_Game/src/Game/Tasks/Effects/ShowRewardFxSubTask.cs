/*
 * Flies a reward icon from sourcePos to a target point along an arc over the given duration,
 * moving one step per frame. At the end it snaps the icon onto the target and can destroy it.
 * Before it moves, the target object is resolved to a Transform. The child Image sprite can be
 * swapped from an atlas, and the localized labels are refreshed with the "value" text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Garvotor.Localization;
using Game.Utils;
using Game.UI.Utils;
using Game.TaskTriggers;

namespace Game.Tasks.Effects
{
	public class ShowRewardFxSubTask : Garvotor.Tasks.AbstractSubTask
	{
		public ShowRewardFxSubTask(Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter> parameters) : base(parameters) {}
		
		public override IEnumerator Update()
		{
			string targetPosName = TryGetParameterValue("targetPosName", default(string));
			Vector3 targetPosition = TryGetParameterValue("targetPos", Vector3.zero);
			Vector3 sourcePosition = GetParameterValue<Vector3>("sourcePos");
			float totalTime = GetParameterValue<float>("duration");
			float maxHeight = TryGetParameterValue("maxHeight", 0f);
			object target = GetParameterValue<object>("target");
			bool orient = TryGetParameterValue("orient", true);
			bool destroy = TryGetParameterValue("destroy", false);
			string value = TryGetParameterValue("value", string.Empty);
			string iconName = GetParameterValue<string>("iconName");
			string atlasName = TryGetParameterValue<string>("atlasName");
			string atlasPath = TryGetParameterValue<string>("atlasPath");

			// When a named animable component is given, its world position replaces the
			// "targetPos" parameter.
			if(!string.IsNullOrEmpty(targetPosName))
			{
				var module = GameTaskTriggersManager.GetInstance().GetAnimableComponent(targetPosName);
				targetPosition =  module.GetGameObject().transform.position;
			}

			Transform instanceTransform = null;

			// Only a Transform, Component or GameObject resolves. A null target or any other type
			// leaves instanceTransform null, so the later writes through it throw.
			if( target != null )
			{	
				if( target is Transform )
				{
					instanceTransform = target as Transform;
				}
				else if (target is Component)
				{
					instanceTransform = (target as Component).transform;
				}
				else if (target is GameObject)
				{
					instanceTransform = (target as GameObject).transform;
				}
			}

			if (atlasPath != string.Empty && (atlasPath != null || atlasName != null))
			{
				var image = instanceTransform.GetComponentInChildren<UnityEngine.UI.Image>();
				// An atlas name takes priority over atlasPath and is loaded from "Atlases/" plus
				// the name.
				image.sprite = AtlasUtils.GetSprite(atlasName != null? "Atlases/"+atlasName: atlasPath, iconName, false);
			}

			LocalizationHelper.RefreshTemplateLabels(instanceTransform.gameObject,
				new Dictionary<string, object>
				{
					{"value", value}
				});

			Vector3 prevPosition = sourcePosition;
			instanceTransform.position = sourcePosition;

			float elapsedTime = 0;

			while(elapsedTime < totalTime)
			{
				// The anchor is read again each frame, so a moving anchor is followed while the
				// source stays fixed.
				Transform targetAnchor = TryGetParameterValue<Transform>("targetAnchor");
				targetPosition = (targetAnchor != null)? targetAnchor.position: targetPosition;

				float t = Mathf.Min(elapsedTime / totalTime, 1f);

				Vector3 currentPosition =  Vector3.Lerp(sourcePosition, targetPosition, t);
				float currentHeight; 
				// Height rises over the first half and falls over the second along the same curve.
				// For example, t 0.25 and t 0.75 both feed 0.5 into the tween and give equal
				// heights, and t 0.5 gives maxHeight.
				if(t < 0.5f)
				{
					currentHeight = EasingUtils.Tween(0, maxHeight, 2* t, EasingUtils.Float.EaseOutQuad);
				}
				else
				{
					currentHeight = EasingUtils.Tween(0, maxHeight, 2*(1-t), EasingUtils.Float.EaseOutQuad);
				}

				Vector3 normal = (targetPosition - sourcePosition);
				Vector3 up = normal + Vector3.up;
				// OrthoNormalize turns "up" into a unit vector perpendicular to the travel
				// direction, lying in the plane of that direction and world up, so the arc bends
				// away from the straight line.
				Vector3.OrthoNormalize(ref normal, ref up);

				currentPosition += up * currentHeight;

				// Facing is skipped for a zero-length step, since the direction between two equal
				// points has no length.
				if(orient && !currentPosition.Approximately(prevPosition))
				{
					instanceTransform.forward = Vector3.Normalize(currentPosition - prevPosition);
				}
				instanceTransform.position = currentPosition;
				prevPosition = currentPosition;

				elapsedTime += Time.deltaTime;
				yield return null;
			}

			// A zero or negative duration skips the loop, and the icon lands here at once.
			instanceTransform.position = targetPosition;

			if( destroy )
			{	
				UnityEngine.Object.Destroy(instanceTransform.gameObject);
			}
		}	
	}
}
