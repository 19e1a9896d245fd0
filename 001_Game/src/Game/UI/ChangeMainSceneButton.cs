/*
 * Holds the map and base buttons that an owning view embeds as a serialized field. It lights a
 * notification when the player's furthest map stage is worth visiting. The owner drives its
 * lifecycle in a fixed order: OnAwake adds click listeners, Initialize stores the parent screen
 * and shows only the permitted buttons, and OnDestroy removes everything. While the map button is
 * allowed, every soft-currency change re-runs CheckMapState, because affordability of the stage's
 * cost can flip.
 */
using System;
using Garvotor.Utils;
using Game.Facades;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    [Serializable]
    public class ChangeMainSceneButton
    {
        [SerializeField]
        public GameObject NotiGO;
        [SerializeField]
        public Button MapButton;
        [SerializeField]
        public Button BaseButton;
        private BaseBuildingScreen _parentBaseBuildingScreen;
        private Coroutine _checkBaseCoroutine;
        /// <summary>
        /// Cached on the first CheckMapState call and reused afterwards, so later checks read the
        /// same Stage object rather than looking it up again.
        /// </summary>
        private Stage _maxStageReached;

        /// <summary>
        /// The button's visibility is fixed here from the parent's flags. Map events are subscribed
        /// only when the map button is shown, mirroring the unsubscribe condition in OnDestroy.
        /// </summary>
        public void Initialize(BaseBuildingScreen parentBaseBuildingScreen)
        {
            _parentBaseBuildingScreen = parentBaseBuildingScreen;
            MapButton.gameObject.SetActive(_parentBaseBuildingScreen.CanShowMapButton);
            BaseButton.gameObject.SetActive(_parentBaseBuildingScreen.CanShowBaseButton);

            if (_parentBaseBuildingScreen.CanShowMapButton)
            {
                SubscribeToMapRelatedEvents();
            }
        }

        private void UnsubscribeToBaseRelatedEvents()
        {
            if (_checkBaseCoroutine != null)
            {
                MonoBehaviourSingleton<CoroutineRunner>.Instance.StopCoroutine(_checkBaseCoroutine);
            }
        }

        private void SubscribeToMapRelatedEvents()
        {
            AbstractFacade<WalletFacade>.Instance.AddSoftCurrencyChangedListener(CheckMapState);
            CheckMapState();
        }

        private void UnsubscribeToMapRelatedEvents()
        {
            AbstractFacade<WalletFacade>.Instance.RemoveSoftCurrencyChangedListener(CheckMapState);
        }

        /// <summary>
        /// The dot shows when the stage is unlocked and either already activated, or not activated
        /// but affordable. For example, an unlocked, non-activated stage with a null Cost gives
        /// `null == true`, which is false, so the dot stays hidden.
        /// </summary>
        private void CheckMapState()
        {
            if (_maxStageReached == null)
            {
                _maxStageReached = AbstractFacade<MapFacade>.Instance.GetStage(AbstractFacade<MapFacade>.Instance.GetMaxStageReached());
            }

            var unlocked = !_maxStageReached.IsLocked;
            var activated = _maxStageReached.State == StageState.Activated;
            var canAfford = !activated && _maxStageReached.Cost?.CanAfford() == true;
            var aHitOnMap = activated || canAfford;
            bool showNewMapNoti = unlocked && aHitOnMap;

            NotiGO.SetActive(showNewMapNoti);
        }

        public void OnAwake()
        {
            MapButton.onClick.AddListener(OnMapButtonClick);
            BaseButton.onClick.AddListener(OnBaseButtonClick);
        }

        /// <summary>
        /// _parentBaseBuildingScreen is dereferenced without a check, so Initialize must have run
        /// before this.
        /// </summary>
        public void OnDestroy()
        {
            MapButton.onClick.RemoveListener(OnMapButtonClick);
            BaseButton.onClick.RemoveListener(OnBaseButtonClick);

            if (_parentBaseBuildingScreen.CanShowMapButton)
            {
                UnsubscribeToMapRelatedEvents();
            }

            if (_parentBaseBuildingScreen.CanShowBaseButton)
            {
                UnsubscribeToBaseRelatedEvents();
            }
        }

        /// <summary>
        /// The null check covers clicks that arrive after OnAwake but before Initialize.
        /// </summary>
        private void OnMapButtonClick()
        {
            if (_parentBaseBuildingScreen != null)
            {
                _parentBaseBuildingScreen.OnMapButtonClick();
            }
        }

        private void OnBaseButtonClick()
        {
            if (_parentBaseBuildingScreen != null)
            {
                _parentBaseBuildingScreen.OnBaseButtonClick();
            }
        }
    }
}
