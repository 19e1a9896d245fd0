/*
 * Holds one gender's six avatar sprites and that gender's chosen avatar, and shows the choice on
 * its toggle. Initialize must run first: it stores the default choice, hooks the Toggle's value
 * change to the given callback, loads the sprites and displays the default. SetBackgroundState
 * switches between the normal sprite image and the disabled background.
 */
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using System;

namespace Game.UI
{
    public class ToggleGender : MonoBehaviour
    {
        public string avatarsIdsPrefix;
        public Image ToggleSprite;
        public Image AvatarDisableBackground;
        
        public UserAvatar CurrentGenderAvatarId { get; private set; }

        private Sprite[] _avatarSprites;
        private const int AVATARS_COUNT = 6;
        
        public void Initialize(UserAvatar defaultId, Action setSelectedGender) 
        {
            CurrentGenderAvatarId = defaultId; 

            _avatarSprites = new Sprite[AVATARS_COUNT];

            gameObject.GetComponent<Toggle>().onValueChanged.AddListener((_) => setSelectedGender.Invoke());
            LoadSpritesFromResources();
            SetGenderCurrentAvatarId((int)CurrentGenderAvatarId);
        }
        
        private void LoadSpritesFromResources()
        {
            var userAvatarId = UserAvatar.AVATAR_A;
            for (int i = 0; i < AVATARS_COUNT; i++) 
            {
                // The file name uses the last character of the enum name; for example AVATAR_A
                // gives Textures/Avatar/ plus the prefix plus "A". The loop steps through six
                // consecutive values starting at AVATAR_A.
                var avatarSuffix = userAvatarId.ToString().Substring(userAvatarId.ToString().Length-1, 1);
                var textureName = "Textures/Avatar/" + avatarsIdsPrefix + avatarSuffix;
                _avatarSprites[i] = AssetsManager.Load<Sprite>(textureName);
                userAvatarId++;
            }
        }
        
        public void SetBackgroundState(bool activated)
        {
            AvatarDisableBackground.gameObject.SetActive(activated);
            ToggleSprite.gameObject.SetActive(!activated);
        }
            
        public void SetGenderCurrentAvatarId(int id)
        {
            // The id serves both as the enum value and as the array index; these match the load
            // order when AVATAR_A is 0.
            CurrentGenderAvatarId = (UserAvatar)id;
            ToggleSprite.sprite = _avatarSprites[id];
            AvatarDisableBackground.sprite = _avatarSprites[id];
        }

        public Sprite GetAvatarIdSprite(int id)
        {
            return _avatarSprites[id];
        }
    }
}
