/*
 * Decides whether a typed character may appear in a username by checking it against three
 * localized strings of allowed letters, digits and special characters. Initialize must run before
 * IsCharacterAccepted, which accepts a character found in any of the three sets. Initialize is
 * virtual and the fields are protected, so a subclass can supply other sets.
 */
using Game.Localization;
using Garvotor.Utils;

namespace Game.UI
{
    public class UsernameCharacterChecker
    {
        protected string alphabetAccepted;
        protected string numbersAccepted;
        protected string specialsAccepted;

        public virtual void Initialize()
        {
            alphabetAccepted = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_username_alphabet_accepted");
            numbersAccepted = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_username_numbers_accepted");
            specialsAccepted = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_username_specials_accepted");
        }

        public bool IsCharacterAccepted(string addedChar)
        {
            return alphabetAccepted.Contains(addedChar) || numbersAccepted.Contains(addedChar) || specialsAccepted.Contains(addedChar);
        }
    }
}
