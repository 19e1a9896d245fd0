/*
 * Non-generic comparer ordering GameObjects by world Y, lowest first; other types throw on the
 * cast.
 */
using System.Collections;
using UnityEngine;

namespace Game.Map
{
	public class PosYComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return ((GameObject) x).transform.position.y.CompareTo(((GameObject) y).transform.position.y);
		}
	}
}
