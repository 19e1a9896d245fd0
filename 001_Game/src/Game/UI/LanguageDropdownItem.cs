/*
 * Dropdown entry that, on Start, swaps its label font when the text matches one of several native
 * language names. Those languages get a dedicated font asset; any other label keeps its font.
 * Clicking the item runs the configured ButtonPressed task.
 */
using Garvotor.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class LanguageDropdownItem: MonoBehaviour, IPointerClickHandler
    {

        public TMP_Text Label;
        public TMP_FontAsset RusianFont;
        public TMP_FontAsset VietnamesseFont;
        public TMP_FontAsset ChinesseFont;
        public TMP_FontAsset JapanesseFont;
        public TMP_FontAsset KoreanFont;


        private void Start () 
        {
            SetFontByLanguage ();
        }

        private void SetFontByLanguage ()
        {
            // Matching uses exact text equality. Two different spellings both map to the Chinese
            // font.
            if (Label.text == "Русский") 
            {
                Label.font = RusianFont;
            } else if(Label.text == "简体中文" || Label.text == "中文") 
            {
                Label.font = ChinesseFont;
            } else if(Label.text == "日本語") 
            {
                Label.font = JapanesseFont;
            } else if(Label.text == "한국어") 
            {
                Label.font = KoreanFont;
            } else if(Label.text == "Tiếng Việt") 
            {
                Label.font = VietnamesseFont;
            }

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            TaskConfiguredManager.Instance.Execute("ButtonPressed");
        }
    }
}
