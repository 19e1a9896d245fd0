/*
 * Lists the player's received social challenges in a loop scroll, one SocialChallengeItemView per
 * challenge, matched by index. On init the popup reads the challenges from the player, creates the
 * cells and gives each button an id. Executing a row closes the popup. A completed challenge is
 * removed from the list by its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.UserChallenges;
using Garvotor.UI;
using Game.Facades;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class SocialNewsfeedPopup : UIPopup, ILoopScrollContainer
    {
        public const string POPUP_NAME = "SocialNewsfeedPopup";
        public LoopVerticalScrollRect LoopScroll;

        List<SocialChallenge> _allUserChallenges;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            _allUserChallenges = AbstractFacade<PlayerFacade>.Instance.GetPlayer().PlayerUserChallenges.GetAllUserChallenges();
            SetupLoopScroll();
            InstantiateItems();
            // Runs after RefillCells, so it covers the cells created at that point, including
            // inactive ones. It gives each button the instance id of its GameObject, which is
            // unique for each object.
            UpdateItemsButtonId();
        }

        void SetupLoopScroll()
        {
            string prefabPath = string.Format("{0}{1}", "Prefabs/SocialNewsfeeds/", "UserChallengeItem");
            LoopScroll.InitializePrefabsPool(this, new Dictionary<string, string>
            {
                {"UserChallengeItem", prefabPath}
            });
            LoopScroll.OnItemCreated = OnItemCreated;
        }

        void OnItemCreated(GameObject itemGO)
        {
            var item = itemGO.GetComponent<SocialChallengeItemView>();
            item.Setup(_allUserChallenges[item.CurrentIndex], OnExecuteItem);
            // Subscribing after Setup is enough, because the row reads the event only when its
            // button's blueprint fetch succeeds.
            item.CompletedChallenge += OnCompleteSocialChallenge;
        }

        void OnExecuteItem(SocialChallenge socialChallenge)
        {
            Debug.LogFormat("Execute user challenge from {0}", socialChallenge.SocialFriend.UserId);

            // Close regular popup if execution starts
            Close();
        }

        void InstantiateItems()
        {
            LoopScroll.ClearCells();
            LoopScroll.totalCount = _allUserChallenges.Count;
            LoopScroll.RefillCells(0);
        }

        void UpdateItemsButtonId()
        {
            var buttonIds = LoopScroll.content.GetComponentsInChildren<ButtonId>(true);

            foreach (var buttonId in buttonIds)
            {
                buttonId.Id = buttonId.gameObject.GetInstanceID().ToString();
            }
        }

        public override void OnAndroidBackKey()
        {
            Close();
        }

        /// <summary>
        /// Every row uses the same prefab key, which matches the single pool entry.
        /// </summary>
        public string GetTypeForItem(int itemIdx)
        {
            return "UserChallengeItem";
        }

        /// <summary>
        /// When no challenge has that id, Find returns null and Remove removes nothing. Every
        /// stored challenge must have a non-null Id, or Equals throws.
        /// </summary>
        public void OnCompleteSocialChallenge(string challengeId)
        {
            SocialChallenge removed = _allUserChallenges.Find(socialChallenge => socialChallenge.Id.Equals(challengeId));
            _allUserChallenges.Remove(removed);
        }
    }
}
