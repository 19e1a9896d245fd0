/*
 * Resolves one dialogue line through the localization manager singleton. The speaker and animation
 * come from the dialogue info for the id, and the message text is fetched in a separate lookup.
 * The fallback id is passed to both lookups.
 */
using Game.Localization;

namespace Game.UI
{
    public class DialogueData
    {
        public string Character { get; private set; }
        public string Animation { get; private set; }
        public string Message { get; private set; }

        public DialogueData(string tid, string default_tid = "", string[] param = null)
        {
            var dialogueInfo = Garvotor.Utils.MonoBehaviourSingleton<GameLocalizationManager>.Instance
                .getDialogueInfo(tid, default_tid);
            Character = dialogueInfo.Character;
            Animation = dialogueInfo.Animation;

            // When parameters are given, the getText overload that fills them into the text is
            // used.
            if (param != null)
                Message = Garvotor.Utils.MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(tid, param,
                    default_tid);
            else
                Message = Garvotor.Utils.MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(tid,
                    default_tid);
        }
    }
}
