/*
 * Shows the "UnlockedGameFeaturePopup" for a GameFeatureUnlockable value read as an integer
 * parameter. It then waits every frame until the popup's close callback sets completed.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;

namespace Game.Tasks.Popups {
	public class ShowUnlockedGameFeaturePopupSubTask : AbstractSubTask {
		bool completed;

		public ShowUnlockedGameFeaturePopupSubTask(Dictionary<string, ITaskParameter> parameters)
			: base(parameters) {}

		public override IEnumerator Update() {
			// The fallback 0 is cast straight to the enum, so a missing parameter gives the enum
			// value 0.
			var gameFeatureUnlocked = (GameFeatureUnlockable) TryGetParameterValue("gameFeatureUnlocked", 0);
			var parameters = new UnlockedGameFeaturePopupParameters() {
				GameFeatureUnlocked = gameFeatureUnlocked,
				popupClosedCallback = OnPopupClose
			};
			MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("UnlockedGameFeaturePopup", parameters);
			
			while (!completed) {
				yield return null;
			}
		}

		void OnPopupClose(UIPopup popup, UIPopupResult result) { completed = true; }
	}
}
