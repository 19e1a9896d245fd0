/*
 * Carries which unlockable feature UnlockedGameFeaturePopup should show.
 */
using Garvotor.Game.UI;
using Garvotor.UI;
using UnityEngine;

namespace Game.UI
{
    public class UnlockedGameFeaturePopupParameters: UIPopupParameters
    {
        public GameFeatureUnlockable GameFeatureUnlocked;
    }
}
