/*
 * Shows the "DialoguePopup" with text taken either from a localization text group or from a
 * pipe-separated list of text ids. When waitClose is set, the coroutine stays alive until the
 * popup's close callback fires. The _completed flag is shared between Update and OnPopupClose. It
 * starts as !waitClose, so without waiting the loops exit at once; otherwise OnPopupClose flips
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Localization;
using Game.UI;
using JetBrains.Annotations;

namespace Game.Tasks.Popups {
	[UsedImplicitly]
	public class ShowDialogSubTask : AbstractSubTask {
		public ShowDialogSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) { }

		private bool _completed;

		public override bool AtOnce() {
			return false;
		}

		public override IEnumerator Update() {
			var dialogId = TryGetParameterValue("dialogId", string.Empty);
			var dialogType = GetParameterValue<string>("dialogType");
			var dialogTids = TryGetParameterValue("dialogTids", string.Empty);
           	var dialogDefId = TryGetParameterValue("dialogDefId", string.Empty);
			var waitClose = TryGetParameterValue("waitClose", false);
			var showHelpingHand = TryGetParameterValue("showHand", false);
			var helpingHandDelay = TryGetParameterValue("handDelay", 0f);
			var showEnterTween = TryGetParameterValue("showEnterTween", true);
			var showExitTween = TryGetParameterValue("showExitTween", true);
			var waitForPreviousToClose = TryGetParameterValue("waitForPreviousToClose", true);							
            Dictionary<String, Object> replaceObj = TryGetParameterValue("replaceObj", (Dictionary<String, Object>) null);

            _completed = !waitClose;

				// dialogId takes priority. If its text group yields no ids, the group for
				// dialogDefId is looked up instead.
				if (!string.IsNullOrEmpty(dialogId)){
			      var tids = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getTextGroupIds(dialogId);
			      if (tids.Length == 0){
			          tids = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getTextGroupIds(dialogDefId);
			      }
			      // dialogId is non-empty in this branch, so the first argument is always
			      // dialogId. waitForPreviousToClose chooses between showing only after the
			      // previous popup closes and showing immediately.
			      MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("DialoguePopup",
					  new DialoguePopupParameters(String.IsNullOrEmpty(dialogId) ? dialogTids : dialogId, dialogType, tids, replaceObj, showHelpingHand,
						  helpingHandDelay, showEnterTween, showExitTween), OnPopupClose,
					 waitForPreviousToClose?UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE:UIPopupShowMode.SHOW_IMMEDIATELY
					);
			        while (!_completed){
			            yield return null;
			        }				
				}else if (!string.IsNullOrEmpty(dialogTids)){
					// Example: "tid_intro_1|tid_intro_2" gives two ids, and dialogId becomes
					// "intro_1" once "tid_" is removed from the first one.
					var tids = dialogTids.Split('|');
					if (tids.Length == 0){
						UnityEngine.Debug.LogError("Needs dialogId or dialogTids parameter not null");					
					}						
					dialogId = tids[0].Replace("tid_",string.Empty);					
		            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("DialoguePopup",
						new DialoguePopupParameters(String.IsNullOrEmpty(dialogId) ? dialogTids : dialogId, dialogType, tids, replaceObj, showHelpingHand,
							helpingHandDelay, showEnterTween, showExitTween), OnPopupClose,
						waitForPreviousToClose? UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE: UIPopupShowMode.SHOW_IMMEDIATELY
					);
			        while (!_completed){
			            yield return null;
			        }						
				}
				else{
					// With neither dialogId nor dialogTids set, no popup is shown and the task
					// just yields one frame.
					yield return null;
				}				
		}

		/// <summary>
		/// Registered as the popup's close callback; it ignores which popup closed and with what
		/// result.
		/// </summary>
		private void OnPopupClose(UIPopup popup, UIPopupResult result) {
			_completed = true;
		}
	}
}
