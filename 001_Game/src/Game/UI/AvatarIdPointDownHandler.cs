/*
 * Plays the Select_avatar UI sound at full volume on each pointer down on this object; the clip is
 * loaded from Resources under AudioClips/Fx and passed to the shared SoundManager.
 */
using Garvotor.Sound;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class AvatarIdPointDownHandler : MonoBehaviour, IPointerDownHandler
    {
        private static readonly string CHANGE_AVATAR_SOUND = "Select_avatar";
        
        public void OnPointerDown(PointerEventData eventData)
        {
            OnClick();
        }
        
        private void OnClick()
        {
            PlaySoundFx(CHANGE_AVATAR_SOUND);
        }
        
        private void PlaySoundFx(string audioClip)
        {
            const float VOLUME = 1.0f;
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + audioClip), VOLUME);
        }
    }
}
