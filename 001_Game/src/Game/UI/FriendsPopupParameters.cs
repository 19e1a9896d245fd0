/*
 * Carries the blueprint details and the completion callback that the selectable friends popup
 * reads when it opens.
 */
using System;
using System.Collections.Generic;
using Garvotor.UI;
using Game.Social;

namespace Game.UI
{
    public class FriendsPopupParameters : UIPopupParameters
    {
        public Action<List<SocialFriend>> OnComplete;
        public string BlueprintId;
        public int BlueprintVersion;
        public string DisplayName;
    }
}
