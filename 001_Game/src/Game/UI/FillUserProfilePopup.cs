/*
 * Shows the profile form, where the player enters a name and picks a gender, an avatar and an age,
 * and sends it through the commands manager. On init the name is prefilled from the platform's
 * signed-in social user if there is one, otherwise from a localized default. The tutorial
 * animations then start, and their finish events call back into this popup to enable the gender
 * toggles, the avatar toggles and the confirm button in turn. Typed characters are filtered by
 * UsernameCharacterChecker. A successful validation closes the popup; a failed one shows an error
 * message and marks the name field for name errors.
 */
using Game.Api;
using Game.Localization;
using Game.Metrics;
using Game.PlayerData;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;

namespace Game.UI
{
    public class FillUserProfilePopup : UIPopup
    {
        public const string POPUP_NAME = "FillUserProfilePopup";
        private const string TID_HUMAN = "TID_chosen_one";
        
        public AgeSelectorScroller ageContainer;
        public AvatarIdSelector avatarIdSelector;
        public Button ConfirmButton;
        public Toggle MaleCheck;
        public Toggle FemaleCheck;
        public InputField NameInput;
        public TextMeshProUGUI NameLabel;
        public GameObject ErrorNameBackground;
        
        public Color ErrorNameColor;
        public Color InputNormalColor;
        public Color NameLabelColor;
        
        private UsernameCharacterChecker _usernameChecker;
        private HelpingHand _helpingHand;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // ValidateInput relies on this checker for every typed character, so it must be
            // created and initialized here.
            _usernameChecker = new UsernameCharacterChecker();
            NameInput.onValueChanged.AddListener(NameImputChanged);
            _usernameChecker.Initialize();
            NameInput.text = GetUserName();
            GetComponent<FillUserProfileTutorialAnimations>().StartAnimations(this);
        }

        protected override void OnPopupAwake()
        {
            ConfirmButton.onClick.AddListener(OnConfirm);
            // Returning '\0' from onValidateInput makes the InputField drop the typed character.
            NameInput.onValidateInput += (input, charIndex, addedChar) => ValidateInput(addedChar);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_CONV_SHOW_REG);
        }
        
        private string GetUserName()
        {
            if(HasSocialUsername())
            {
                return UnityEngine.Social.localUser.userName;
            }
            
            return MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(TID_HUMAN);
        }

        private bool HasSocialUsername()
        {
            // A user name of "Uninitialized" is treated the same as an empty name.
            return UnityEngine.Social.localUser.authenticated && 
                !string.IsNullOrEmpty(UnityEngine.Social.localUser.userName) &&
                !UnityEngine.Social.localUser.userName.Equals("Uninitialized");
        }
        
        private void OnConfirm()
        {
            // Send request to server
            string userName = NameInput.text;
            UserGender userGender = GetAvatarGender();
            UserAvatar userAvatarId = avatarIdSelector.GetCurrentGenderAvatarId();
            // Returns 0 when the age picker shows '-'.
            int userAge = ageContainer.GetSelectedAge();

            // OnValidation receives the validation result; OnSuccess only sends analytics.
            GameInstances.commandsManager.CreateProfile(userName, userGender, userAge, userAvatarId, OnValidation, OnSuccess);
        }

        private void OnSuccess()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.OnUserProfileUpdated();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_CONV_USER_REG);
        }

        private void OnValidation(Api.Validation validation)
        {
            if (validation.Success)
            {
                Close();
            }
            else
            {
                // Causes not listed here show no message and leave the popup open.
                switch(validation.Cause)
                {
                    case RejectCause.EmptyName:
                        ShowMessagePopupError("USERNAME_EMPTY", true);
                        break;
                    case RejectCause.ShortName:
                        ShowMessagePopupError("USERNAME_MINIMUM", true);
                        break;
                    case RejectCause.InvalidAge:
                        ShowMessagePopupError("USERAGE_MINIMUM", false);
                        break;
                }
            }
        }

        private void ShowMessagePopupError(string error, bool isErrorOnName)
        {
            MessagePopup.Show("ERROR", error, null);

            if (isErrorOnName)
            {
                SetErrorNameData();
            }
        }

        public UserGender GetAvatarGender()
        {
            return FemaleCheck.isOn ? UserGender.FEMALE : UserGender.MALE;
        }

        /// <summary>
        /// The error state uses one colour for the placeholder, the text and the label, and shows
        /// the error background.
        /// </summary>
        private void SetErrorNameData()
        {
            SetNameData(ErrorNameColor, ErrorNameColor, true);
        }
        
        public void SetNormalNameData()
        {
            SetNameData(InputNormalColor, NameLabelColor, false);
        }

        private void SetNameData(Color commonColor, Color nameLabelColor, bool isActive)
        {
            NameInput.placeholder.color = commonColor;
            NameInput.textComponent.color = commonColor;
            NameLabel.color = nameLabelColor;
        
            ErrorNameBackground.SetActive(isActive);
        }

        private char ValidateInput(char addedChar)
        {
            return _usernameChecker.IsCharacterAccepted(addedChar.ToString()) ? addedChar : '\0';
        }
        
        public void InitGenderToggles()
        {
            // Called when the gender animation finishes: selects male by default, then unlocks the
            // gender and avatar toggles.
            MaleCheck.isOn = true;
            FemaleCheck.isOn = false;
            avatarIdSelector.SetTogglesBackgroundState();
            TurnOnAllToggles();
        }
        
        private void TurnOnAllToggles()
        {
            MaleCheck.interactable = true;
            FemaleCheck.interactable = true;
            avatarIdSelector.TurnOnAllToggles();
        }

        public void InitGenderIdsToggles()
        {
            avatarIdSelector.SetCurrentAvatarIdSelected();
        }

        public void TurnOnConfirmationBtn()
        {
            ConfirmButton.interactable = true;
        }

        private void PlaySoundFx(string audioClip)
        {
            const float VOLUME = 1.0f;
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + audioClip), VOLUME);
        }

        private static readonly string INPUT_TEXT_SOUND = "Cube_OK_1";
        /// <summary>
        /// Each change to the name field plays a short sound.
        /// </summary>
        private void NameImputChanged(string text)
        {
            PlaySoundFx(INPUT_TEXT_SOUND);
        }
    }
}
