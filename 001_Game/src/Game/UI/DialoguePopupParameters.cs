/*
 * Carries everything a dialogue popup needs: its id and type, one DialogueData per page, the
 * replacement values, the helping-hand options and the enter and exit tween flags. One constructor
 * takes the page data as given. The other builds it from text ids, giving every page the same
 * replacement values turned into strings. Properties are set only by the constructors and are
 * read-only to callers.
 */
using System.Collections.Generic;
using Garvotor.UI;

namespace Game.UI
{
    public class DialoguePopupParameters : UIPopupParameters
    {
        private Dictionary<string, object> ReplaceObj;

        public DialoguePopupParameters(string dialogueId, string dialogueType, DialogueData[] charsToShow, Dictionary<string, object> replaceObj, bool showHelpingHand, float helpingHandDelay, bool showEnterTween, bool showExitTween)
        {
            DialogueId = dialogueId;
            DialogueType = dialogueType;
            CharsToShow = charsToShow;
            ReplaceObj = replaceObj;
            ShowHelpingHand = showHelpingHand;
            HelingHandDelay = helpingHandDelay;
            ShowEnterTween = showEnterTween;
            ShowExitTween = showExitTween;
        }

        /// <summary>
        /// Builds one DialogueData per text id with an empty second field, so tids must not be
        /// null, and an empty array gives no pages. Each page gets the replacement values as
        /// strings, or null when replaceObj is null.
        /// </summary>
        public DialoguePopupParameters(string dialogueId, string dialogueType, string[] tids, Dictionary<string, object> replaceObj, bool showHelpingHand, float helpingHandDelay, bool showEnterTween, bool showExitTween)
        {
          
            DialogueData[] msgData = new DialogueData[tids.Length];
            string[] p = GetParams(replaceObj);
            for (int i = 0; i < tids.Length; i++)
            {
                if (p != null)
                {
                    msgData[i] = new DialogueData(tids[i], string.Empty, GetParams(replaceObj));
                }
                else
                {
                    msgData[i] = new DialogueData(tids[i], string.Empty, null);
                }
            }

            DialogueId = dialogueId;
            DialogueType = dialogueType;
            CharsToShow = msgData;
            ReplaceObj = replaceObj;
            ShowHelpingHand = showHelpingHand;
            HelingHandDelay = helpingHandDelay;
            ShowEnterTween = showEnterTween;
            ShowExitTween = showExitTween;
        }

        public string DialogueId { get; private set; }
        public string DialogueType { get; private set; }
        public DialogueData[] CharsToShow { get; private set; }
        public bool ShowHelpingHand { get; private set; }
        public float HelingHandDelay { get; private set; }
        public bool ShowEnterTween { get; private set; }
        public bool ShowExitTween { get; private set; }

        /// <summary>
        /// Turns the dictionary's values into strings in the order the dictionary enumerates them
        /// and drops the keys; for example, {"a": 5, "b": "x"} gives {"5", "x"}. A null dictionary
        /// gives null, an empty one an empty array, and a null value throws when ToString is called
        /// on it.
        /// </summary>
        private string[] GetParams(Dictionary<string, object> replaceObj)
        {
            string[] res = null;
            if (replaceObj != null)
            {
                res = new string[replaceObj.Count];
                int i = 0;
                foreach (var pair in replaceObj.Values)
                {
                    res[i] = pair.ToString();
                    i++;
                }
            }
            return res;
        }


    }

}
