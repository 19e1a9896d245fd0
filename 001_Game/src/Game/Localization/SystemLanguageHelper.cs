/*
 * Converts a Unity SystemLanguage into the game's Language enum. It returns defaultLanguage for
 * Unknown and for any language that has no case. Chinese and ChineseTraditional share zh,
 * ChineseSimplified maps to cn, and Norwegian maps to nb. Each other case maps to the Language
 * member named by that language's two-letter code.
 */
using UnityEngine;
using Language = Garvotor.Localization.LocalizationManager.Language;

namespace Game.Localization
{
    public class SystemLanguageHelper
    {
        /// <summary>
        /// Both locals start at defaultLanguage. Only defaultValue is set by the cases and
        /// returned; language just feeds it back in the fallback branch. For example, (German, en)
        /// gives de, and (Polish, en) gives en because Polish has no case.
        /// </summary>
        public static Language Get2LetterISOCodeFromSystemLanguage(SystemLanguage lang,Language defaultLanguage)
        {

            Language language = defaultLanguage;
            Language defaultValue = defaultLanguage;

            switch (lang)
            {
                case SystemLanguage.Catalan:         
                {
                    defaultValue = Language.ca;
                    break;
                }
                // Simplified Chinese has its own cn value, separate from the zh used just below.
                case SystemLanguage.ChineseSimplified:
                {
                    defaultValue = Language.cn;
                    break;
                }
                // Generic Chinese is grouped with Traditional Chinese under zh.
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseTraditional:
                {
                    defaultValue = Language.zh;
                    break;
                }
                case SystemLanguage.Danish:         
                {
                    defaultValue = Language.da;
                    break;
                }
                case SystemLanguage.German:         
                {
                    defaultValue = Language.de;
                    break;
                }
                case SystemLanguage.Greek:
                {
                    defaultValue = Language.el;
                    break;
                }
                case SystemLanguage.English:      
                {
                    defaultValue = Language.en;
                    break;
                }
                case SystemLanguage.Spanish:      
                {
                    defaultValue = Language.es;
                    break;
                }
                case SystemLanguage.Finnish:      
                {
                    defaultValue = Language.fi;
                    break;
                }
                case SystemLanguage.French:
                {
                    defaultValue = Language.fr;
                    break;
                }
				case SystemLanguage.Italian:       
                {
                    defaultValue = Language.it;
                    break;
                }
                case SystemLanguage.Japanese:
                {
                    defaultValue = Language.ja;
                    break;
                }
                case SystemLanguage.Korean:
                {
                    defaultValue = Language.ko;
                    break;
                }
                // Norwegian maps to nb, the Bokmål code.
                case SystemLanguage.Norwegian:      
                {
                    defaultValue = Language.nb;
                    break;
                }
                case SystemLanguage.Dutch:      
                {
                    defaultValue = Language.nl;
                    break;
                }
                case SystemLanguage.Portuguese:  
                {
                    defaultValue = Language.pt;
                    break;
                }
                case SystemLanguage.Russian:      
                {
                    defaultValue = Language.ru;
                    break;
                }
                case SystemLanguage.Swedish: 
                {
                    defaultValue = Language.sv;
                    break;
                }
                case SystemLanguage.Turkish:
                {
                    defaultValue = Language.tr;
                    break;
                }
                // Unknown and every language without a case keep the caller's default.
                case SystemLanguage.Unknown:
                default:
                {
                    defaultValue = language;
                    break;
                }
            }
            return defaultValue;
        }
    }
}
