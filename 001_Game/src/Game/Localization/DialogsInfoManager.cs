/*
 * Loads each dialogue's character and animation from a semicolon-separated text table and builds
 * lists of localization text ids. A constructor parses the table once into dialoguesCharInfo,
 * keyed by upper-cased text id, and lookups fall back to a default character and animation. The id
 * helpers probe the localization manager for numbered keys of the form TID_<group>_<n> or
 * TID_<id>_(positive|negative)_<n>, and callers resolve those ids to text later.
 * DialogueCharacterInfo holds the character and animation of one row.
 */
using Garvotor.Localization;
using Garvotor.Utils.Assets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Localization
{
	public class DialogsInfoManager {
		/// <summary>
		/// Used on raw file contents to collapse each CR LF pair into a single LF before splitting.
		/// </summary>
		private const string DOUBLE_LINEBREAK = "\r\n";
		private static char[] LINEBREAK_SEPERATOR = new char[]{'\n', '\r'};
		private const string LINEBREAK_AS_STRING = "\n";
		/// <summary>
		/// Two-character marker written as /n or /N in table cells; parsing turns it into a real
		/// line break.
		/// </summary>
		private const string CUSTOM_LINEBREAK = "/n";
		
		private static char[] FIELD_SEPERATOR = new char[]{';'};

		private const string PARAM_START = "@%";
		private const string PARAM_END = "";
		
		private LocalizationManager localizationManager;
		public Dictionary<string, DialogueCharacterInfo> dialoguesCharInfo;

		private const string REPLACE_ID = "[ID]";
		private const string REPLACE_IND = "[IND]";
		private const string NEG_TID = "TID_[ID]_negative_[IND]";
		private const string POS_TID = "TID_[ID]_positive_[IND]";
		private const string DEF_NEG_TID = "TID_default_negative_[IND]";
		private const string DEF_POS_TID = "TID_default_positive_[IND]";
		
		/// <summary>
		/// Parses text that is already loaded. The localization manager comes from the virtual
		/// InitializeLocalizationManager, so a subclass can override where it comes from. The
		/// contents are used as given, without the CR LF collapse that the file-loading constructor
		/// applies.
		/// </summary>
		public DialogsInfoManager(string fileContents)
		{
			InitializeLocalizationManager();
			dialoguesCharInfo = new Dictionary<string, DialogueCharacterInfo>();
			FillDialogInfo(fileContents);
		}

		/// <summary>
		/// Loads path + fileName as a TextAsset through the assets manager, decodes it as UTF-8 and
		/// parses it.
		/// </summary>
		public DialogsInfoManager(string path, string fileName){
			localizationManager = LocalizationManager.Instance;
			dialoguesCharInfo = new Dictionary<string, DialogueCharacterInfo>();
			ParseDialogsDataFromFiles(path, fileName);
		}

		public LocalizationManager.Language userLanguage
		{
			get { return localizationManager.CurrentLanguage; }
		}

		protected virtual void InitializeLocalizationManager()
		{
			localizationManager = LocalizationManager.Instance;
		}



		private void ParseDialogsDataFromFiles(string path, string fileName){
			var file = AssetsManager.Load<UnityEngine.TextAsset>(path + fileName);
			
			string fileContents = System.Text.Encoding.UTF8.GetString(file.bytes);
			fileContents = fileContents.Replace(DOUBLE_LINEBREAK, LINEBREAK_AS_STRING);

			FillDialogInfo(fileContents);
		}

		/// <summary>
		/// Splits on both CR and LF, so any remaining CR LF leaves an empty entry that is skipped.
		/// Entry 0 is treated as a header and never parsed. Each row is textId;character;animation,
		/// and a row needs at least three fields or indexing fields 1 and 2 throws.
		/// </summary>
		private void FillDialogInfo(string fileContents){
			string[] dialogues = fileContents.Split(LINEBREAK_SEPERATOR);
			
			for (int i = 1; i < dialogues.Length; i++){
				if (string.IsNullOrEmpty(dialogues[i])){
					continue;
				}
				
				string[] dialogInfo = dialogues[i].Split(FIELD_SEPERATOR);
				string textId       = dialogInfo[0];
				
				if(string.IsNullOrEmpty(textId)){
					continue;
				}
				
				// Upper-casing matches the lookup in getDialogueInfo. For a repeated id the first
				// row wins and later ones are ignored; for example, " tuto_corgi ; ; wave" is
				// stored as TUTO_CORGI with character "screeny" and animation "wave".
				textId = textId.Trim().ToUpper();
				if(dialoguesCharInfo.ContainsKey(textId)){
					continue;
				}
				
				string character = dialogInfo[1];
				character        = character.TrimStart(' ');
				character        = character.TrimEnd(' ');
				character        = character.Replace(CUSTOM_LINEBREAK, LINEBREAK_AS_STRING);
				character        = character.Replace(CUSTOM_LINEBREAK.ToUpper(), LINEBREAK_AS_STRING);

				if (String.Equals(character, String.Empty)){
					character = DialogueCharacterInfo.DEFAULT_CHAR;
				}
				
				string animation = dialogInfo[2];
				animation        = animation.TrimStart(' ');
				animation        = animation.TrimEnd(' ');
				animation        = animation.Replace(CUSTOM_LINEBREAK, LINEBREAK_AS_STRING);
				animation        = animation.Replace(CUSTOM_LINEBREAK.ToUpper(), LINEBREAK_AS_STRING);

				if (String.Equals(animation, String.Empty)){
					animation = DialogueCharacterInfo.DEFAULT_ANIM;
				}
				
				dialoguesCharInfo.Add(textId, new DialogueCharacterInfo(character,animation));
			}
		}

		/// <summary>
		/// Returns just TID_&lt;group&gt; if that key exists. Otherwise it counts consecutive keys
		/// TID_&lt;group&gt;_1, _2 and so on up to the first one that is missing. For example, with
		/// TID_intro_1 and TID_intro_2 present but neither TID_intro_3 nor TID_intro, the result is
		/// [TID_intro_1, TID_intro_2]; with none present, it is an empty array.
		/// </summary>
		public string[] GetTextGroupIds(string groupTid){
			var textGroupIds = new string[0];
			string tid = string.Format("TID_{0}", groupTid);

			if (localizationManager.ContainKey(tid)){
				textGroupIds = new string[1];
				textGroupIds[0] = tid;
			}
			else{
				int textIndex = 1;
				tid = string.Format("TID_{0}_{1}", groupTid, textIndex);

				while (localizationManager.ContainKey(tid)){
					textIndex++;
					tid = string.Format("TID_{0}_{1}", groupTid, textIndex);
				}
				
				textIndex--;

				textGroupIds = new string[textIndex];
			
				for (int i = 0; i < textIndex; i++){
					textGroupIds[i] = string.Format("TID_{0}_{1}", groupTid, (i + 1));
				}
			}

			return textGroupIds;
		}		
		
	
		/// <summary>
		/// Tries the upper-cased tid first, then the upper-cased default_tid if one is given, and
		/// otherwise returns a new DialogueCharacterInfo with the default character and animation.
		/// Returns null when both arguments are null.
		/// </summary>
		public DialogueCharacterInfo getDialogueInfo(string tid, string default_tid = ""){
			if(tid == null && default_tid == null){
				return null;
			}
			
			tid = tid.ToUpper();
			default_tid = default_tid.ToUpper();
			
			DialogueCharacterInfo characterInfo;
			if (!dialoguesCharInfo.TryGetValue(tid, out characterInfo)){
				if(!string.IsNullOrEmpty(default_tid)){
					if(!dialoguesCharInfo.TryGetValue(default_tid, out characterInfo)){
						characterInfo = new DialogueCharacterInfo(DialogueCharacterInfo.DEFAULT_CHAR, DialogueCharacterInfo.DEFAULT_ANIM);
					}
				}
				else{
					characterInfo = new DialogueCharacterInfo(DialogueCharacterInfo.DEFAULT_CHAR, DialogueCharacterInfo.DEFAULT_ANIM);
				}
			}

			return characterInfo;
		}
		
		public void GetGameplayFeedbackTexts(string challengeTextId, ref List<string> positiveMessages, ref List<string> negativeMessages)
		{
			// Gameplay feedback texts follow this code convention: TID_[CHALLENGE]_(negative|positive)_[IND]
			
			string negTID = NEG_TID.Replace(REPLACE_ID, challengeTextId);
			// Both patterns still carry [IND]; it is filled in on each pass of the loop below.
			string posTID = POS_TID.Replace(REPLACE_ID, challengeTextId);
			
			bool negPending = true;
			bool posPending = true;

			int ind = 1;
			
			// Walks the index upward from 1 for the negative and positive lists together. At
			// indexes 1 to 3, a missing challenge key is replaced by TID_default_<sign>_<n>; from
			// 4 on, the first missing key ends that list. For example, a challenge with only
			// TID_x_positive_1 to _5 gets five x positives and three default negatives. Both lists
			// are appended to, not cleared.
			while (negPending || posPending)
			{
				if (negPending)
				{
					if (localizationManager.ContainKey(negTID.Replace(REPLACE_IND, ind.ToString())))
					{
						negativeMessages.Add(negTID.Replace(REPLACE_IND, ind.ToString()));
					}
					else if (ind <= 3) 
					{
						negativeMessages.Add(DEF_NEG_TID.Replace(REPLACE_IND, ind.ToString()));
					}
					else
					{
						negPending = false;
					}
				}

				if (posPending)
				{
					if (localizationManager.ContainKey(posTID.Replace(REPLACE_IND, ind.ToString())))
					{
						positiveMessages.Add(posTID.Replace(REPLACE_IND, ind.ToString()));	
					}
					else if (ind <= 3) 
					{
						positiveMessages.Add(DEF_POS_TID.Replace(REPLACE_IND, ind.ToString()));
					}
					else
					{
						posPending = false;	
					}
				}

				ind++;
			}
		}

		public void GetRandomFeedbackTexts(string challengeTextId, ref List<string> positiveMessages, ref List<string> negativeMessages)
		{
			// Random feedback texts follow this code convention: TID_[CHALLENGE]_(negative|positive)_[IND]
			
			string negTID = NEG_TID.Replace(REPLACE_ID, challengeTextId);
			string posTID = POS_TID.Replace(REPLACE_ID, challengeTextId);

			System.Random rand = new System.Random();
			// Shuffles 1 to 70 by random sort keys and takes the first three, so each list gets
			// three distinct indexes, and the negative and positive lists use the same ones. These
			// ids are not checked against the localization manager.
			List<int> randTexts = Enumerable.Range(1, 70).OrderBy(x => rand.Next()).ToList();

			for (int i = 0; i < 3; i++)
			{
				string ind = randTexts[i].ToString();
				
				negativeMessages.Add(negTID.Replace(REPLACE_IND, ind));
				positiveMessages.Add(posTID.Replace(REPLACE_IND, ind));
			}
		}
	}

	/// <summary>
	/// Character and animation for one dialogue row; DEFAULT_CHAR and DEFAULT_ANIM fill blank cells
	/// and ids that are not in the table.
	/// </summary>
	public class DialogueCharacterInfo
	{
		public static string DEFAULT_CHAR = "screeny";
		public static string DEFAULT_ANIM = "default";

		public string Character;
		public string Animation;

		public DialogueCharacterInfo(string character, string animation)
		{
			Character = character;
			Animation = animation;
		}
	}
}
