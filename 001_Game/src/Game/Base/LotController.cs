/*
 * Manages one lot of the base. Initialize stores the lot data, the tap callback and the two
 * materials, and LoadLotView instantiates the lot's view prefab on the first call and only
 * reactivates it afterwards. A lot that is neither active nor locked is first activated through
 * the commands manager, then its free, unlocked patches are activated one at a time, and only
 * after that are the patches initialized and the lock sign shown. Patch queries go through the
 * view's PatchesViewController, so they need the view to be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Localization;
using UnityEngine;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Data.Player.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Settings;
using Game.Utils;
using Wire = Game.Data.Player.Base.Lot;

namespace Game.Base
{
    public class LotController : MonoBehaviour
    {
        public Transform LockedSignHolder;

        private PatchesViewController _patchesViewController;
        private bool _isViewLoaded;
        private Transform _lotViewContainer;

        public float LotHeight = 0;
        private Wire _lot;
        private System.Action<BaseSpotController> _onSpotTap;
        private Material _baseLockedMaterial;
        private Material _baseNormalMaterial;

        /// <summary>
        /// Set by a successful activation so ShowLot shows the UnLocked sign.
        /// </summary>
        private bool _wasJustUnlocked = false;

        public List<PatchController> PatchesControllers
        {
            get { return _patchesViewController.PatchesControllers; }
        }

        public bool IsActive
        {
            get { return _lot.IsActive; }
        }

        public string Id
        {
            get { return _lot.Id; }
        }

        public void Initialize(Wire lot, System.Action<BaseSpotController> onSpotTap, Material baseLockedMaterial, Material baseNormalMaterial)
        {
            _onSpotTap = onSpotTap;
            _lot = lot;
            _isViewLoaded = false;
            _baseLockedMaterial = baseLockedMaterial;
            _baseNormalMaterial = baseNormalMaterial;
        }

        public void LoadLotView()
        {
            // Later calls only show the existing container again.
            if (_isViewLoaded)
            {
                _lotViewContainer.gameObject.SetActive(true);
                return;
            }
            
            GameObject prefab = AssetsManager.LoadPrefab(PrefabsPathTranslator.GetLotViewPath(_lot.Id));
            InitView(prefab);

            _isViewLoaded = true;
        }

        private void InitView(GameObject prefab)
        {
            GameObject view = Instantiate(prefab, transform);
            _lotViewContainer = view.transform;
            _patchesViewController = view.GetComponent<PatchesViewController>();

            // Activation runs only for an inactive, unlocked lot while the debug lock override is
            // off; every other lot is shown as it is.
            if (!IsActive && !_lot.IsLocked && !GameSettings.DebugIgnoreLocks)
            {
                ActivateLot();
            }
            else
            {
                ShowLot();
            }
        }

        public PatchController GetPatchController(string patchId)
        {
            // First throws InvalidOperationException when no patch has this id.
            return PatchesControllers.First(patch => patch.Id == patchId);
        }

        private void ShowLot()
        {
            if (_lot.IsLocked)
            {
                ShowLockSign("Locked");
            }
            else if (_wasJustUnlocked)
            {
                ShowLockSign("UnLocked");
            }

            // IsActive is read after any activation, so the patches start with the lot's current
            // state.
            _patchesViewController.InitPatches(_lot.Patches, _onSpotTap, IsActive, _baseLockedMaterial, _baseNormalMaterial);
        }

        private void ShowLockSign(string animName)
        {
            var lockedSign = Instantiate(AssetsManager.LoadPrefab("Prefabs/Base/LockedLotSign"), LockedSignHolder);
            Animator lockedSignAnimator = lockedSign.GetComponent<Animator>();
            lockedSignAnimator.Play(animName);

            int requiredLevel = AbstractFacade<BaseFacade>.Instance.GetLotRequieredLevel(_lot.Id);
            // Fills the sign's labels with the level the lot requires.
            LocalizationHelper.RefreshDynamicLabels(LockedSignHolder.gameObject, new Dictionary<string, object>{{"level",requiredLevel}});

        }

        private void ActivateLot()
        {
            GameInstances.commandsManager.ActivateLot(_lot.Id, OnLotActivation);
        }

        private void OnLotActivation(Validation validation)
        {
            if (validation.Success)
            {
                _wasJustUnlocked = true;
                var autoActivePatchesIds =
                    _lot.Patches.Where(patch => !patch.IsLocked && patch.Cost == null).Select((patch => patch.Id))
                        .ToList();

                ActivatePatches(autoActivePatchesIds);
            }
            else
            {
                // A failed activation still shows the lot in its current state.
                ShowLot();
            }
        }

        private void ActivatePatches(IList<string> patchesIds)
        {
            ActivatePatch(patchesIds, 0);
        }

        private void ActivatePatch(IList<string> patchesIds, int i)
        {
            if (i < patchesIds.Count)
            {
                // Each activation starts from the callback of the previous one, whatever its
                // result; ids [a, b, c] run a, b, c and then ShowLot, and an empty list goes
                // straight to ShowLot.
                GameInstances.commandsManager.ActivatePatch(patchesIds[i],
                    validation => { ActivatePatch(patchesIds, i + 1); });
            }
            else
            {
                ShowLot();
            }
        }

        public void ShowSpotsSelectionState(bool selected, string blueprintId)
        {
            foreach (var patchController in PatchesControllers)
            {
                patchController.ShowSpostSelectionState(selected, blueprintId);
            }
        }

        public bool IsLocked()
        {
            return _lot.IsLocked;
        }

        public Vector3 GetCenter()
        {
            // The sign holder's position serves as the lot's center.
            return LockedSignHolder.position;
        }

        public float GetHighestPositionY()
        {
            // Max throws InvalidOperationException when the lot has no patches.
            return PatchesControllers.Max(patch => patch.GetCenter().y);
        }
    }
}
