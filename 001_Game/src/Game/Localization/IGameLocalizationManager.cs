/*
 * Contract for looking up localized text by text id. Overloads take parameters and/or a
 * default_tid, and there are queries for dialogue info and text group ids. Feedback message lists
 * are filled through ref parameters, and UserLanguage gets or sets the current language.
 */
using System.Collections.Generic;
using Garvotor.Localization;

namespace Game.Localization
{
	public interface IGameLocalizationManager
	{
		LocalizationManager.Language UserLanguage { get; set; }

		string getText(string tid);

		string getText(string tid, string[] param);

		string getText(string tid, string default_tid);

		string getText(string tid, string[] param, string default_tid);

		string[] getTextGroupIds(string groupTid);

		DialogueCharacterInfo getDialogueInfo(string tid, string default_tid = "");

		bool TextExist(string tid);

		void GetGameplayFeedbackTexts(string challengeTextId, ref List<string> positiveMessages, ref List<string> negativeMessages);

		void GetRandomFeedbackTexts(string challengeTextId, ref List<string> positiveMessages, ref List<string> negativeMessages);
	}
}
