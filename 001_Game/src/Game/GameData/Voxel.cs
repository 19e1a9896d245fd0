/*
 * Defines the six cube faces plus None, and maps each face to a unit direction and to a rotation
 * for a node placed on that face.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.GameData
{
    public class Voxel
    {
        public enum Side
        {
            None,
            Top,
            Down,
            Left,
            Right,
            Front,
            Back
        }

        /// <summary>
        /// Front maps to Vector3.back and Back to Vector3.forward, so Front faces negative z.
        /// </summary>
        public static readonly Dictionary<Side, Vector3> Direction = new Dictionary<Side, Vector3>
        {
            {Side.None, Vector3.zero},
            {Side.Top, Vector3.up},
            {Side.Down, Vector3.down},
            {Side.Left, Vector3.left},
            {Side.Right, Vector3.right},
            {Side.Front, Vector3.back},
            {Side.Back, Vector3.forward}
        };

        /// <summary>
        /// Each rotation turns Vector3.up onto that side's Direction. For example, Left's 90° about
        /// z takes (0,1,0) to (-1,0,0), and Front's -90° about x takes it to (0,0,-1).
        /// </summary>
        public static readonly Dictionary<Side, Quaternion> NodeRotation = new Dictionary<Side, Quaternion>
        {
            {Side.None, Quaternion.identity},
            {Side.Top, Quaternion.identity},
            {Side.Down, Quaternion.Euler(180f, 0f, 0f)},
            {Side.Left, Quaternion.Euler(0f, 0f, 90f)},
            {Side.Right, Quaternion.Euler(0f, 0f, -90f)},
            {Side.Front, Quaternion.Euler(-90f, 0f, 0f)},
            {Side.Back, Quaternion.Euler(90f, 0f, 0f)}
        };
    }
}
