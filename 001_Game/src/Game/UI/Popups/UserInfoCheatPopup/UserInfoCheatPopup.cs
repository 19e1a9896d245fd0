/*
 * Info popup that the tap-pattern listener opens by POPUP_NAME. On awake it fills five text fields
 * with the player's id, campaign segment, linked social network ids, build version, and profile
 * with its cheat setting.
 */
using System;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.Settings;
using Game.Social;
using Game.Utils;
using TMPro;
using UnityEngine;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public class UserInfoCheatPopup : UIPopup
    {
        public const string POPUP_NAME = "UserInfoCheatPopup";

        /// <summary>
        /// Format strings for the five labels; each receives its value through string.Format.
        /// </summary>
        private const string USER_ID = "USER ID: {0}";
        private const string CAMPAIGN_TAG = "CAMPAIGN TAG: {0}";
        private const string SOCIAL_NETWORK = "SOCIAL NETWORK: {0}";
        private const string VERSION = "VERSION: {0}";
        private const string PROFILE = "PROFILE: {0} - Cheats Enabled: {1}";
        
        public TextMeshProUGUI userId;
        public TextMeshProUGUI CampaignTag;
        public TextMeshProUGUI SocialNetwork;
        public TextMeshProUGUI Version;
        public TextMeshProUGUI Profile;

        public override Transform GetContainer()
        {
            // The popup is placed in the UIManager's front container.
            return MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected Facades.PlayerFacade PlayerFacade => AbstractFacade<Facades.PlayerFacade>.Instance;

        protected override void OnPopupAwake()
        {
            userId.SetText(string.Format(USER_ID, PlayerFacade.GetUserId()));
            // The null test reads the Player's CampaignTag, but the displayed text is the facade's
            // segment. A null tag shows "No Campaign".
            CampaignTag.SetText(PlayerData.Player.Instance.CampaignTag != null
                ? string.Format(CAMPAIGN_TAG, PlayerFacade.GetSegment())
                : string.Format(CAMPAIGN_TAG, "No Campaign"));
            var networks = string.Empty;
            // Ids are joined with no separator, so ids "a" and "b" show as "ab". With no networks
            // the string stays empty and the fallback text is chosen.
            PlayerFacade.GetSocialNetworks().ForEach(network => { networks += network.Id; });
            SocialNetwork.SetText(string.Format(SOCIAL_NETWORK,
                !string.IsNullOrEmpty(networks) ? networks : "No Social Network Info."));
            Version.SetText(string.Format(VERSION, new Garvotor.CI.VersionName().Get));
            // The cheat flag is shown as the raw "allowCheats" local property string.
            Profile.SetText(string.Format(PROFILE, LocalProperties.GetEnum<Profile>("profile", true),
                LocalProperties.GetString("allowCheats")));
        }
    }
}
