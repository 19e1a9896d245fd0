/*
 * Each LateUpdate turns the object toward the main camera, or directly away from it when inverted,
 * and can keep its current Euler angle on any chosen axis.
 */
using UnityEngine;

namespace Garvotor.Utils
{
	public class LookAtCamera : MonoBehaviour
	{
		public bool invert;
        public bool ignoreX;
        public bool ignoreY;
        public bool ignoreZ;
		#region API
		public LookAtCamera()
		{
		}
		#endregion

		#region MonoBehaviour

	    /// <summary>
	    /// LateUpdate runs after every Update, so a camera moved in Update is already at its
	    /// position for this frame.
	    /// </summary>
	    public void LateUpdate()
		{
			Vector3 targetPos = Camera.main.transform.position;
			if (invert)
			{
				// Mirrors the camera through the object: with the object at the origin and the
				// camera at (0,0,-10), the target is (0,0,10).
				targetPos = 2f * transform.position - targetPos;
			}
			var rotation = Quaternion.LookRotation((targetPos - transform.position).normalized, Vector3.up);
			var currentRotation = transform.rotation;

			var newEulerAngles = rotation.eulerAngles;

			var currentEulerAngles = currentRotation.eulerAngles;

			if (ignoreX) newEulerAngles.x = currentEulerAngles.x;
			if (ignoreY) newEulerAngles.y = currentEulerAngles.y;
			if (ignoreZ) newEulerAngles.z = currentEulerAngles.z;

			rotation = Quaternion.Euler(newEulerAngles);

			transform.rotation = rotation;
	        
		}
		#endregion


	}
}
