/*
 * Component-wise vector comparison using Mathf.Approximately's tolerance on x, y and z.
 */
using UnityEngine;

namespace Game.Utils
{
    public static class Vector3Extensions
    {
        public static bool Approximately(this Vector3 vector, Vector3 other)
        {
            return Mathf.Approximately(vector.x, other.x) && Mathf.Approximately(vector.y, other.y) && Mathf.Approximately(vector.z, other.z);
        }
    }
}
