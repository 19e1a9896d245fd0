/*
 * Event data naming a popup to show; the name is set once.
 */
using System;

namespace Garvotor.UI.Events
{
	public class ShowPopupEventArgs : EventArgs
	{
		public string PopupName { get; private set; }

		public ShowPopupEventArgs(string popupName)
		{
			PopupName = popupName;
		}
	}
}
