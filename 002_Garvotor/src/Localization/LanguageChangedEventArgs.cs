/*
 * Event data carrying the language that has just become current.
 */
using System;

namespace Garvotor.Localization
{
	public class LanguageChangedEventArgs : EventArgs
	{
		public LocalizationManager.Language Language { get; private set; }

		public LanguageChangedEventArgs(LocalizationManager.Language language)
		{
			Language = language;
		}
	}
}
