/*
 * Drifts a cloud sideways at a random speed between -3 and 3, wrapping its local x from one side
 * of ±12 to the other.
 */
using UnityEngine;

namespace Game.Map
{
	public class MapClouds : MonoBehaviour
	{
		private float speed;

		void Start()
		{
			speed = Random.Range(-3f, 3f);
		}

		void Update()
		{
			transform.Translate(Time.fixedDeltaTime * speed, 0, 0);

			var localPos = transform.localPosition;

			if (localPos.x < -12f)
				localPos.x = 12f;

			if (localPos.x > 12f)
				localPos.x = -12f;

			transform.localPosition = localPos;
		}
	}
}
