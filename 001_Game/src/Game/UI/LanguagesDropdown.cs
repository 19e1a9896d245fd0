/*
 * Binds a TMP dropdown to the localization language by option text. Initialize selects the option
 * equal to the current language's localized name. OnValueChanged maps the chosen text back to a
 * language and sets it on LocalizationManager.
 */
using UnityEngine;
using TMPro;
using Garvotor.Localization;
using Garvotor.Tasks;
using Garvotor.Utils;

namespace Game.UI
{
    public class LanguagesDropdown : MonoBehaviour 
    {
        public TMP_Dropdown Dropdown;

        public void Initialize () 
        {
            var language = LocalizationManager.GetLanguageLocalizedName(MonoBehaviourSingleton<LocalizationManager>.Instance.CurrentLanguage);
            for (int i = 0; i < Dropdown.options.Count; i++)
            {
                TMP_Dropdown.OptionData option = Dropdown.options[i];
                // If no option matches, the selection stays unchanged; if several match, the last
                // one wins.
                if(option.text == language)
                {
                    Dropdown.value = i;
                }
            }
        }

        public void OnValueChanged () 
        {           
            MonoBehaviourSingleton<LocalizationManager>.Instance.CurrentLanguage = LocalizationManager.GetLanguageByLocalizedName(Dropdown.options[Dropdown.value].text);
        }
    }
}
