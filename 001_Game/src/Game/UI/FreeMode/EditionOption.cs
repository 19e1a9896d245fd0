/*
 * Handles one brush toggle in the free-mode edit menu. Selecting the toggle reports it to the
 * parent menu, which sets the constructor's brush type. Selecting it also shows an info tooltip
 * for two seconds and asks the parent to play the button-scale animation that matches this
 * object's name.
 */
using System.Collections;
using Garvotor.Sound;
using Garvotor.UI;
using Game.Data.Player;
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.FreeMode
{
	public class EditionOption : MonoBehaviour
	{
		public EditionOptions ParentMenu;
		public GameObject InfoTooltip;

		private Toggle _toggle;

		public BrushTypes BrushType;
		public GameObject Paint;
		public GameObject Add;
		public GameObject Remove;

		private void Awake()
		{
			_toggle = GetComponent<Toggle>();

			// A toggle that starts switched on registers its brush at wake time, because no
			// value-changed event fires for the initial state.
			if(_toggle.isOn)
				ParentMenu.OnOptionSelected(this);
		}

		/// <summary>
		/// Only the switch to on is handled. Turning a toggle off, as happens to the others in its
		/// group, does nothing here.
		/// </summary>
		public void OnValueChanged(bool value)
		{
			if (value)
			{
				ParentMenu.OnOptionSelected(this);
				ShowTooltip();
				// The animation is chosen by exact GameObject name; any name other than "Paint",
				// "Add" or "Remove" skips the animation.
				if (string.Compare(gameObject.name, "Paint") == 0)
				{
					ParentMenu.ChangeScaleButtonAnimPaint();
				}else if (string.Compare(gameObject.name, "Add") == 0)
				{
					ParentMenu.ChangeScaleButtonAnimAdd();
				}else if (string.Compare(gameObject.name, "Remove") == 0)
				{
					ParentMenu.ChangeScaleButtonAnimRemove();
				}
			}
		}
		
		public void ShowTooltip()
		{
			InfoTooltip.SetActive(true);
			// Stopping pending coroutines first restarts the two-second timer on repeated
			// selection instead of letting an earlier timer hide the tooltip early.
			StopAllCoroutines();
			StartCoroutine(WaitAndHideTooltip());
		}

		IEnumerator WaitAndHideTooltip()
		{
			yield return new WaitForSeconds(2);
			HideTooltip();
		}

		public void HideTooltip()
		{
			// Cancels a pending timed hide so it cannot fire after the tooltip has already been
			// dismissed.
			StopAllCoroutines();
			InfoTooltip.SetActive(false);
		}

		public void Select()
		{
			// Setting isOn to true on a toggle that is off raises its value-changed event; if it
			// is already on, nothing happens.
			_toggle.isOn = true;
		}
	}
}
