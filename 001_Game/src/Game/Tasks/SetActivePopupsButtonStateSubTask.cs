/*
 * Changes the visibility and interactability of buttons on the currently active popups. Each
 * setting is a nullable parameter and is applied only when given. A comma-separated buttons list
 * limits the change to those names on the popups that have them; without a list, every button of
 * each active popup is changed.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using System;

namespace Game.Tasks {
	public class SetActivePopupsButtonStateSubTask : AbstractSubTask {
		public SetActivePopupsButtonStateSubTask(Dictionary<string, ITaskParameter> parameters)
			: base(parameters) {}

		public override bool AtOnce() {
			return true;
		}

        public override System.Collections.IEnumerator Update()
        {

            bool? visible = TryGetParameterValue<bool?>("visible", null);
            bool? interactable = TryGetParameterValue<bool?>("interactable", null);
            var buttonsStr = TryGetParameterValue<string>("buttons", null);

            // The active popup list is fetched once and reused for every button and both settings.
            List<UIPopup> popups = MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups();

            if (buttonsStr != null)
            {
                // Example: "ok,close" gives "ok" and "close". No trimming is done, so "ok, close"
                // looks for " close" with a leading space.
                var buttons = buttonsStr.Split(',');

                foreach (string button in buttons)
                {
                    if (visible != null)
                    {
                        SetButtonVisible(popups, button, (bool)visible);
                    }

                    if (interactable != null)
                    {
                        SetButtonInteractable(popups, button, (bool)interactable);
                    }
                }

            }
            else
            {

                if (visible != null)
                {
                    SetAllButtonsVisible(popups, (bool)visible);
                }

                if (interactable != null)
                {
                    SetAllButtonsInteractable(popups, (bool)interactable);
                }
            }

            yield return null;

        }

		/// <summary>
		/// Popups without the named button are skipped, so a name that no active popup has changes
		/// nothing.
		/// </summary>
		private void SetButtonInteractable(List<UIPopup> popups, string button, bool interactableValue) {
			foreach (UIPopup popup in popups) {
				if (popup.HasButton(button)) {
					popup.SetButtonInteractable(button, interactableValue);
				}
			}
		}

		private void SetButtonVisible(List<UIPopup> popups, string button, bool visibleValue) {
			foreach (UIPopup popup in popups) {
				if (popup.HasButton(button)) {
					popup.SetButtonVisible(button, visibleValue);
				}
			}
		}

		private void SetAllButtonsInteractable(List<UIPopup> popups, bool value) {
			foreach (UIPopup popup in popups) {
				popup.SetAllButtonsInteractable(value);
			}
		}

		private void SetAllButtonsVisible(List<UIPopup> popups, bool value) {
			foreach (UIPopup popup in popups) {
				popup.SetAllButtonsVisible(value);
			}
		}		
	}
}
