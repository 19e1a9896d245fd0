/*
 * Opens the popup named by the required "popup" parameter through the UI manager and registers
 * OnPopupClose as its closed callback. With waitClose true, the coroutine polls each frame until
 * that callback sets completed; otherwise it yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;
using Game.UI;

namespace Game.Tasks.Popups
{
    public class ShowPopupSubTask : AbstractSubTask
    {
        bool completed;
        public ShowPopupSubTask(Dictionary <string, ITaskParameter> parameters)
            : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // Reset on every run so that a flag left true by an earlier close cannot end the wait
            // early.
            completed = false;
            var popupName = GetParameterValue<string>("popup");
			var waitClose = TryGetParameterValue("waitClose", false);
            var parameters = new UIPopupParameters();
            parameters.popupClosedCallback = OnPopupClose;
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(popupName, parameters);
			if (waitClose){
				while (!completed)
				{
					yield return null;
				}
			}
			else{
				yield return null;
			}			
        }

        void OnPopupClose(UIPopup popup, UIPopupResult result)
        {
            completed = true;
        }
    }
}
