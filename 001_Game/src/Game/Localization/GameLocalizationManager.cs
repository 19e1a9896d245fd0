/*
 * Singleton entry point for localized text and dialogue data. It passes text lookups to the shared
 * LocalizationManager, and dialogue and feedback id queries to a DialogsInfoManager loaded from
 * the tids/dialogues asset. Both are created in Initialize, so no member should be called before
 * it has run. The overloads that take default_tid return the default's text when the requested key
 * is missing.
 */
using Garvotor.Localization;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Localization
{
	public class GameLocalizationManager : MonoBehaviourSingleton<GameLocalizationManager>, IGameLocalizationManager
	{
		private DialogsInfoManager dialogsInfoManager;
		private LocalizationManager localizationManager;

		public LocalizationManager.Language UserLanguage
		{
			get { return localizationManager.CurrentLanguage; }
			set { localizationManager.CurrentLanguage = value; }
		}

		protected override void Initialize()
		{
			localizationManager = LocalizationManager.Instance;
			// Loads and parses the dialogue table from tids/dialogues when the singleton
			// initializes.
			dialogsInfoManager = new DialogsInfoManager("tids/", "dialogues");
		}

		public string getText(string tid, string[] param)
		{
			return localizationManager.GetText(tid, param);
		}

		/// <summary>
		/// Checks whether tid exists and resolves default_tid instead if it does not; default_tid
		/// itself is not checked.
		/// </summary>
		public string getText(string tid, string[] param, string default_tid)
		{
			string tidText;
			if (!localizationManager.ContainKey(tid))
			{
				tidText = localizationManager.GetText(default_tid, param);
			}
			else
			{
				tidText = localizationManager.GetText(tid, param);
			}

			return tidText;
		}

		public string getText(string tid)
		{
			return localizationManager.GetText(tid);
		}

		public string getText(string tid, string default_tid)
		{
			string tidText;
			if (!localizationManager.ContainKey(tid))
			{
				tidText = localizationManager.GetText(default_tid);
			}
			else
			{
				tidText = localizationManager.GetText(tid);
			}

			return tidText;
		}

		public string[] getTextGroupIds(string groupTid)
		{
			return dialogsInfoManager.GetTextGroupIds(groupTid);
		}

		public DialogueCharacterInfo getDialogueInfo(string tid, string default_tid = "")
		{
			return dialogsInfoManager.getDialogueInfo(tid, default_tid);
		}

		public bool TextExist(string tid)
		{
			return localizationManager.ContainKey(tid);
		}

		/// <summary>
		/// The lists go through by ref, and the dialogs manager appends to them.
		/// </summary>
		public void GetGameplayFeedbackTexts(string challengeTextId, ref System.Collections.Generic.List<string> positiveMessages, ref System.Collections.Generic.List<string> negativeMessages)
		{
			
			dialogsInfoManager.GetGameplayFeedbackTexts(challengeTextId, ref positiveMessages, ref negativeMessages);
		}

		public void GetRandomFeedbackTexts(string challengeTextId, ref System.Collections.Generic.List<string> positiveMessages, ref System.Collections.Generic.List<string> negativeMessages)
		{
			dialogsInfoManager.GetRandomFeedbackTexts(challengeTextId, ref positiveMessages, ref negativeMessages);
		}
	}
}
