/*
 * Subscribes to the UI manager's OnShowPopup event and keeps the coroutine running until a popup
 * with the requested name is shown. The handler then sets completed and unsubscribes itself.
 */
using System.Collections;
using System.Collections.Generic;

using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.UI.Events;
using Garvotor.Utils;

namespace Game.Tasks.Popups
{
	public class WaitPopupOpenSubTask : AbstractSubTask
	{
		bool completed;
		string popupName;

		public WaitPopupOpenSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

		public override bool AtOnce()
		{
			return false;
		}

		public override IEnumerator Update()
		{
			completed = false;
			popupName = GetParameterValue<string>("popup");
			MonoBehaviourSingleton<UIManager>.Instance.OnShowPopup += OnShowPopup;
			while (!completed)
			{
				yield return null;
			}
		}

		void OnShowPopup(object sender, ShowPopupEventArgs args)
		{
			if (popupName == args.PopupName)
			{
				completed = true;
				MonoBehaviourSingleton<UIManager>.Instance.OnShowPopup -= OnShowPopup;
			}
		}

		/// <summary>
		/// Removes the handler so that a cancelled task leaves no subscription on the singleton
		/// when the popup never appears.
		/// </summary>
		public override void Cancel()
		{
			MonoBehaviourSingleton<UIManager>.Instance.OnShowPopup -= OnShowPopup;
		}
	}
}
