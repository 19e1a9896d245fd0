/*
 * Shows a message popup, using the messageId parameter for both of its first two arguments. When
 * waitClose is true, it waits for the close callback to set completed before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Game.UI;

namespace Game.Tasks.Popups
{
    public class ShowMessagePopupSubTask : AbstractSubTask
    {
        bool completed;
        public ShowMessagePopupSubTask(Dictionary <string, ITaskParameter> parameters)
            : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
			var messageId = TryGetParameterValue("messageId", string.Empty);
			var waitClose = TryGetParameterValue("waitClose", false);
			// With waitClose false the flag starts true, so the loop below is skipped and the
			// coroutine ends without yielding at all.
			completed = !waitClose;

            MessagePopup.Show(messageId, messageId, OnPopupClose);
            while (!completed)
            {
                yield return null;
            }
        }

        void OnPopupClose(UIPopup popup, UIPopupResult result)
        {
            completed = true;
        }
    }
}
