/*
 * Named screen section whose visibility is its own active flag, whatever its parents' state.
 */
using UnityEngine;

namespace Garvotor.UI
{
	public class UIGroup : MonoBehaviour
	{
		public string GroupName;

		public bool IsVisible()
		{
			return gameObject.activeSelf;
		}

		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}
	}
}
