/*
 * Moves a transform in screen space from a source point to a target point along a straight line
 * bent sideways by a parabola, at a speed tied to the camera's visible size. Each frame the screen
 * points are converted to world space, and t is the distance travelled over the source-target
 * distance, capped at 1. The bent position is converted back to screen coordinates. The loop ends
 * when t reaches 1, the main camera is gone or the transform is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

using UnityEngine;

namespace Game.Tasks {
	public class RewardFlyingSubTask : AbstractSubTask {
		/// <summary>
		/// Recomputed from the main camera's viewport corners on every access. Velocity is half of
		/// it per second and PeakBias a tenth of it.
		/// </summary>
		private static float MaxDistance => GetMaxDistance();
		private const float MaximumNormalizedTravelTime = 1.0f;
		private static float Velocity => MaxDistance/2;
		private static float PeakBias => MaxDistance/10;

		public RewardFlyingSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

		public override IEnumerator Update() {
            Transform flyingAnimTransform = GetParameterValue <Transform>("flyingAnimTransform");            
            float elapsedTime = 0.0f;
            float t = 0.0f;

            Vector3 sourcePositionScreen = GetParameterValue<Vector3>("sourcePosition");
            Vector3 targetPositionScreen = GetParameterValue<Vector3>("targetPosition");

            while (t < MaximumNormalizedTravelTime && Camera.main != null) {
                Vector3 sourcePosition = Camera.main.ScreenToWorldPoint(sourcePositionScreen);
                Vector3 targetPosition = Camera.main.ScreenToWorldPoint(targetPositionScreen);
                float sourceTargetDistance = DistanceToTarget2D(sourcePosition, targetPosition);
                float proximityFactor = sourceTargetDistance / MaxDistance;

                if (flyingAnimTransform == null) {
                    break;
                }

                t = CurrentProgress(elapsedTime, sourceTargetDistance);

                Vector3 linearTrajectoryPosition = LinearTrajectory(
                    sourcePosition, targetPosition, t);

                float bias = CuadraticFunctionBias(sourcePosition, targetPosition, t, proximityFactor);

                flyingAnimTransform.position = Camera.main.WorldToScreenPoint(
                    LinearTrajectoryAdjustment(linearTrajectoryPosition, bias));

                elapsedTime += Time.deltaTime;
                yield return null;
            }
            yield return null;
		}

        private static float GetMaxDistance() {
            return Vector3.Distance(Camera.main.ViewportToWorldPoint(Vector3.zero),
                Camera.main.ViewportToWorldPoint(Vector3.one));
        }

        /// <summary>
        /// Example: with MaxDistance 20, Velocity is 10, so after 0.5 s 5 units are covered; for a
        /// 10-unit trip t = min(5/10, 1) = 0.5.
        /// </summary>
        private static float CurrentProgress(float elapsedTime, float sourceTargetDistance) {
            float distanceTraveled = Velocity * elapsedTime;
            return Mathf.Min(distanceTraveled / sourceTargetDistance, MaximumNormalizedTravelTime);
        }

        /// <summary>
        /// Adds the same bias to both x and y, so the offset runs diagonally, and z is set to 0.
        /// </summary>
        private static Vector3 LinearTrajectoryAdjustment(Vector3 position, float bias) {
            return new Vector3(position.x + bias, position.y + bias, 0);
        }

        private static float CuadraticFunctionBias(Vector3 sourcePosition, Vector3 targetPosition,
            float t, float proximityFactor) {

            // Mathf.Sign returns 1 when the x values are equal, so a vertical trip bows toward
            // positive x.
            float direction = Mathf.Sign(sourcePosition.x - targetPosition.x);
            return direction * Bias(t, proximityFactor);
        }

        private static Vector3 LinearTrajectory(Vector3 sourcePosition, Vector3 targetPosition, float t) {
            return Vector2.Lerp(sourcePosition, targetPosition, t);
        }

        private static float DistanceToTarget2D(Vector3 sourcePosition, Vector3 targetPosition) {
            return Vector2.Distance(sourcePosition, targetPosition);
        }

        /// <summary>
        /// 1 - 4(t - 0.5)^2 is 0 at both ends and 1 at t = 0.5. With PeakBias 2 and proximityFactor
        /// 0.5, the offset peaks at 1 unit mid-flight.
        /// </summary>
        private static float Bias(float t, float proximityFactor) {
            float m = t - 0.5f;
            float trajectoryFunction = 1 - (4 * m * m);
            return PeakBias * trajectoryFunction * proximityFactor;
        }
	}
}
