/*
 * Event data naming a screen to show; the name is set once.
 */
using System;

namespace Garvotor.UI.Events
{
	public class ShowScreenEventArgs : EventArgs
	{
		public string ScreenName { get; private set; }

		public ShowScreenEventArgs(string screenName)
		{
			ScreenName = screenName;
		}
	}
}
