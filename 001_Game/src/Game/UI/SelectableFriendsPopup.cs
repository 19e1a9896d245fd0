/*
 * Lists the friends who play the game, each with a toggle, plus a select-all toggle, and sends a
 * social challenge to every selected friend when the player shares. On init the popup stores the
 * blueprint details and the callback from its parameters, then asks Facebook for friends
 * asynchronously. When they arrive it sets up the loop scroll, creates the cells and selects all.
 * Each created cell registers its toggle with the SocialToggleGroup under the friend's social id.
 * That group is the single record of which friends are selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Social.Facebook;
using Garvotor.Game.UserChallenges;
using Garvotor.UI;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using Game.Social;

namespace Game.UI
{
    public class SelectableFriendsPopup : UIPopup, ILoopScrollContainer
    {
        public const string POPUP_NAME = "SelectableFriendsPopup";

        public Button ShareBtn;
        public LoopVerticalScrollRect LoopScroll;
        public Toggle SelectAll;

        List<SocialFriend> _friends;

        string _blueprintId;
        int _blueprintVersion;
        string _displayName;

        Action<List<SocialFriend>> _onComplete;

        SocialToggleGroup _toggleGroup;


        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // The parameters must be FriendsPopupParameters; any other type makes the cast throw.
            var friendParams = (FriendsPopupParameters)parameters;

            _blueprintId = friendParams.BlueprintId;
            _blueprintVersion = friendParams.BlueprintVersion;
            _displayName = friendParams.DisplayName;

            _onComplete = friendParams.OnComplete;

            // The SocialToggleGroup must sit on the same GameObject as the popup.
            _toggleGroup = gameObject.GetComponent<SocialToggleGroup>();

            FacebookService.GetFriendsPlayingThisGame(LoadItems);

            ShareBtn.onClick.AddListener(OnShare);
            // The select-all toggle drives the whole group through OnSelectAll.
            SelectAll.onValueChanged.AddListener(OnSelectAll);
        }

        void OnShare()
        {
            // Maps each selected social id back to its friend with a linear search of _friends.
            // The ids were registered from that same list, so each id has a match.
            List<SocialFriend> selectedFriends = _toggleGroup.GetSelectedToggleIds()
                                                             .Select(socialId => _friends.Find(friend => friend.SocialId.Equals(socialId)))
                                                             .ToList();

            selectedFriends.ForEach(socialFriend =>
            {
                // The success and effects callbacks do nothing, and failures are only logged.
                // Sending does not wait for any reply: the popup closes and reports the selection
                // straight away.
                GameInstances.commandsManager.SendSocialChallenge(new SocialChallenge(socialFriend, _blueprintId,
                                                                          _blueprintVersion, _displayName, null),
                                                                  _ =>
                                                                  {
                                                                  },
                                                                  effects =>
                                                                  {
                                                                  },
                                                                  (code, message) =>
                                                                  {
                                                                      Debug.LogError(code + " " + message);
                                                                  });
            });

            Close();

            // Receives the selected friends even when that list is empty. The callback must not be
            // null, or Invoke throws.
            _onComplete.Invoke(selectedFriends);
        }

        void OnSelectAll(bool selected)
        {
            if (selected)
            {
                _toggleGroup.SetAllToggleOn();
            }
            else
            {
                _toggleGroup.SetAllToggleOff();
            }
        }

        /// <summary>
        /// The order matters: the pool must exist before cells are created, and cells register
        /// their toggles as they are created. Select-all therefore runs last, and it switches on
        /// only the toggles registered by then.
        /// </summary>
        void LoadItems(List<SocialFriend> friends)
        {
            _friends = friends;
            SetupLoopScroll();
            InstantiateItems();
            OnSelectAll(true);
        }

        void SetupLoopScroll()
        {
            // Builds "Prefabs/Facebook/SelectableFriendItem", which is stored under the same key
            // that GetTypeForItem returns.
            string prefabPath = string.Format("{0}{1}", "Prefabs/Facebook/", "SelectableFriendItem");
            LoopScroll.InitializePrefabsPool(this, new Dictionary<string, string>
            {
                {"SelectableFriendItem", prefabPath}
            });
            LoopScroll.OnItemCreated = OnItemCreated;
        }

        /// <summary>
        /// Uses the cell's CurrentIndex to pick its friend. RegisterToggle overwrites any earlier
        /// entry for that id, so a re-created cell replaces the old toggle.
        /// </summary>
        void OnItemCreated(GameObject itemGO)
        {
            var item = itemGO.GetComponent<SelectableFriendItemView>();
            SocialFriend socialFriend = _friends[item.CurrentIndex];
            item.Setup(socialFriend, OnItemSelectionChange);
            _toggleGroup.RegisterToggle(socialFriend.SocialId, item.FriendToggle);

        }

        /// <summary>
        /// The selected flag is not used, because the group reads the toggle states itself when it
        /// updates select-all.
        /// </summary>
        void OnItemSelectionChange(SocialFriend selectedFriend, bool selected)
        {
            _toggleGroup.NotifySelectionChange(selectedFriend.SocialId);
        }

        void InstantiateItems()
        {
            LoopScroll.ClearCells();
            LoopScroll.totalCount = _friends.Count;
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
        /// Every row uses the same prefab key, which matches the single entry in the pool
        /// dictionary.
        /// </summary>
        public string GetTypeForItem(int itemIdx)
        {
            return "SelectableFriendItem";
        }
    }
}
