/*
 * Keeps the avatar grid in step with the gender chosen in FillUserProfilePopup. Two ToggleGender
 * components each hold six sprites and their own chosen avatar. When a gender toggle changes, the
 * grid images switch to that gender's sprites, its stored choice is selected again and the toggle
 * backgrounds are updated. Avatar toggles report picks through SwitchAvatarId, and the popup reads
 * the result through GetCurrentGenderAvatarId.
 */
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Sound;
using Garvotor.Utils;

namespace Game.UI
{
    public class AvatarIdSelector : MonoBehaviour
    {
        private const string CHANGE_AVATAR_SOUND = "Select_avatar";
        private const int AVATARS_COUNT = 6; // Fix range of preset avatars
    
        public FillUserProfilePopup ProfilePopup;
        public ToggleGender MaleToggle;
        public ToggleGender FemaleToggle;
        public Toggle[] AvatarIdsToggles;
        public Image[] AvatarIdsImages;

        private UserGender _currentUserGender;

        bool IsCurrentUserGenderMale {
            get {return _currentUserGender == UserGender.MALE;}
        }

        bool IsCurrentUserGenderFemale {
            get {return _currentUserGender == UserGender.FEMALE;}
        }

        void Start() {
            // Both genders start on AVATAR_A, and a value change on either toggle calls
            // SetAvatarsGender.
            MaleToggle.Initialize(UserAvatar.AVATAR_A, SetAvatarsGender);
            FemaleToggle.Initialize(UserAvatar.AVATAR_A, SetAvatarsGender);
        }

        void SetAvatarsGender()
        {
            // SelectedSameGender also stores the popup's current gender, so if both toggles report
            // one switch, the second call finds the gender unchanged and returns here.
            if(SelectedSameGender())
            {
                return;
            }

            ChangeAvatarsIdsSprite();
            PlaySoundFx(CHANGE_AVATAR_SOUND);
            SetCurrentAvatarIdSelected();
            SetTogglesBackgroundState();
        }

        private bool SelectedSameGender()
        {
            UserGender actualGender = _currentUserGender;
            _currentUserGender = ProfilePopup.GetAvatarGender();
            return actualGender == _currentUserGender;
        }
        
        public void SetTogglesBackgroundState()
        {
            // The gender that is not selected shows its disabled background instead of its sprite.
            MaleToggle.SetBackgroundState(!IsCurrentUserGenderMale);
            FemaleToggle.SetBackgroundState(IsCurrentUserGenderMale);
        }

        void ChangeAvatarsIdsSprite() 
        {
            for (int i = 0; i < AVATARS_COUNT; i++) 
            {
                if(IsCurrentUserGenderMale) 
                {
                    AvatarIdsImages[i].sprite = MaleToggle.GetAvatarIdSprite(i);
                }
                else if(IsCurrentUserGenderFemale) 
                {
                    AvatarIdsImages[i].sprite = FemaleToggle.GetAvatarIdSprite(i);
                }
            }
        }

        public void SetCurrentAvatarIdSelected() // Used from tutorial
        {
            // Only turns on the toggle that matches the current gender's stored avatar and turns
            // none off. Each gender keeps its own pick, so switching back restores it.
            for (int i = 0; i < AvatarIdsToggles.Length; i++)
            {       
                if((IsCurrentUserGenderMale && (int)MaleToggle.CurrentGenderAvatarId == i) ||
                    (IsCurrentUserGenderFemale && (int)FemaleToggle.CurrentGenderAvatarId == i)) 
                {
                    AvatarIdsToggles[i].isOn = true;
                }
            }
        }

        public void SwitchAvatarId(int id) {
            // Ids of 6 or more are logged and ignored.
            if (id < AVATARS_COUNT) {
                if(IsCurrentUserGenderMale) 
                {
                    MaleToggle.SetGenderCurrentAvatarId(id);
                } 
                else if(IsCurrentUserGenderFemale) 
                {
                    FemaleToggle.SetGenderCurrentAvatarId(id);    
                }
            } 
            else
            {
                UnityEngine.Debug.LogErrorFormat("Toogle on inspector has an id: {0} >= than AVATARS_COUNT: {1}", id, AVATARS_COUNT);
            }
        }

        public UserAvatar GetCurrentGenderAvatarId() 
        {
            // Any gender other than female reads the male choice.
            return IsCurrentUserGenderFemale ? FemaleToggle.CurrentGenderAvatarId : MaleToggle.CurrentGenderAvatarId;
        }

        public void TurnOnAllToggles()
        {
            foreach (var avatarIdToggle in AvatarIdsToggles) {
                avatarIdToggle.interactable = true;
            }
        }
        private void PlaySoundFx(string audioClip)
        {
            const float VOLUME = 1.0f;
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + audioClip), VOLUME);
        }
    }
}
