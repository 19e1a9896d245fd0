/*
 * Shared button helpers for screens and popups. Lookups by name go through UIManager.FindButton
 * and do nothing when no button matches, while the bulk setters reach every Button under the view,
 * inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
	public abstract class UIView : MonoBehaviour
	{
		public bool HasButton(string buttonName)
		{
			return UIManager.FindButton(gameObject, buttonName) != null;
		}

		public void SetButtonVisible(string buttonName, bool visible)
		{
			Button button = UIManager.FindButton(gameObject, buttonName);
			if (button != null) button.gameObject.SetActive(visible);
		}

		public void SetButtonInteractable(string buttonName, bool interactable)
		{
			Button button = UIManager.FindButton(gameObject, buttonName);
			if (button != null) button.interactable = interactable;
		}

		public void SetAllButtonsVisible(bool visible)
		{
			foreach (Button button in GetComponentsInChildren<Button>(true))
			{
				// Because inactive buttons are included, passing true also reactivates buttons
				// hidden earlier.
				button.gameObject.SetActive(visible);
			}
		}

		public void SetAllButtonsInteractable(bool interactable)
		{
			foreach (Button button in GetComponentsInChildren<Button>(true))
			{
				button.interactable = interactable;
			}
		}
	}
}
