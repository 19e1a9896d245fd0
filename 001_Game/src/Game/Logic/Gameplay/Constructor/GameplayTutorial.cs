/*
 * Drives the helping-hand hints for the first gameplay tutorial steps. The constructor picks one
 * hint kind from the challenge's sequence index. The owner then calls Update every frame with the
 * current GameplayData, and Remove when done. Update adds up time, shows the hand once its delay
 * has passed, and hides it when the matching gesture is seen, the voxel total changes or the
 * timeout expires. Hiding pushes the delay so far out that only reaching the voxel target can
 * bring the hand back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using Game.Utils;
using Game.UI;
using Game.Inputs;
using Game.Facades;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Data.Challenge;
using Game.GameData;

namespace Game.Logic.Gameplay.Constructor
{
    public class GameplayTutorial
    {
        public static string SCREENY_BLUEPRINT_ID = "screeny";

        private HelpingHand _hand;

        /// <summary>
        /// Seconds since the hand was last shown or hidden; ShowHand and HideHand reset it, so the
        /// delay and the timeout are measured from those moments.
        /// </summary>
        private float _elapsedTime = 0f;
        private const float DEFAULT_DELAY = 3f;

        /// <summary>
        /// Seconds that must pass before a hint may appear; HideHand raises it to 90000, which in
        /// practice stops the hint from reappearing on time alone.
        /// </summary>
        private float _handDelay = 0f;
        /// <summary>
        /// Seconds a shown hand stays before TimedOut hides it; zero means it never times out.
        /// </summary>
        private float _handTimeout = 0f;

        private bool _showingHand = false;
        private bool _showingFakeNewVoxel = false;
        
        /// <summary>
        /// Total of correct and incorrect voxels as of the last Update; it stays -1 until the first
        /// Update stores a real total.
        /// </summary>
        private int _voxelsPlaced;
        /// <summary>
        /// Placed-voxel total that can show the hand one more time; -1 means there is no target or
        /// it has already been used.
        /// </summary>
        private int _voxelsCountTarget = -1;
        /// <summary>
        /// Incorrect-voxel count recorded when the tap-and-hold hint was shown, so only a newer
        /// mistake can show it again.
        /// </summary>
        private int _totalWrongVoxels = 0;

        private bool _swipeTutorialEnabled = false;
        private bool _pinchTutorialEnabled = false;
        private bool _tapTutorialEnabled = false;
        private bool _tapAndHoldTutorialEnabled = false;
        private bool _panTutorialEnabled = false;
        
        private bool _showFxNewVoxelEnabled = false;
        private bool _handEnabled = false;
        
        private bool _waitPinch = false;
        private bool _waitSwipe = false;
        private bool _waitTap = false;
        private bool _waitTapAndHold = false;
        private bool _waitPan = false;

        private Vector3 _tapTargetPosition;

        private GameCameraController _cameraController;

        private Transform _levelContainer;
        private GameObject _fakeNewVoxel;
        
        public GameplayTutorial(GameCameraController cameraController, ChallengeDefinition challengeDefinition, Transform levelContainer)
        {
            // Starting at -1 makes UserPlaceOrRemoveVoxel report no change until the first Update
            // records a real total.
            _voxelsPlaced = -1;
            _cameraController = cameraController;
            _levelContainer = levelContainer;
            EnableHandsByChallenge(challengeDefinition);
        }

        private void EnableHandsByChallenge(ChallengeDefinition challengeDefinition)
        {
            // Only tutorial sequence challenges get hints; indices other than 0 to 2 set
            // _handEnabled without any hint kind, so no hand appears.
            if (challengeDefinition.ModelType == ChallengeDefinition.GameMode.TUTORIAL && challengeDefinition is SequenceChallengeDefinition)
            {
                _handDelay = 0;
                _handTimeout = 0;

                switch ((challengeDefinition as SequenceChallengeDefinition).Index)
                {
                    // Step 0 shows a fake voxel effect at local (7, 7, 1) and a tap hint at a
                    // fixed position; _disableCamera keeps the camera off even after HideHand
                    // runs.
                    case 0:
                        _showFxNewVoxelEnabled = true;
                        SpawnFakeNewVoxel(new Vector3(7, 7, 1));
                        _tapTargetPosition = new Vector3(180, 390, 0);
                        _tapTutorialEnabled = true;
                        _disableCamera = true;
                        DisableCamera();
                        break;
                    // Swipe step: the hand shows almost at once and hides after 4 seconds or on a
                    // camera rotation; once 16 voxels are placed, it can show one more time if the
                    // user still hasn't rotated.
                    case 1:
                        EnableCamera();
                        _handTimeout = 4;
                        _voxelsCountTarget = 16;
                        _swipeTutorialEnabled = true;
                        break;
                    case 2:
                        EnableCamera();
                        _handTimeout = 4;
                        _voxelsCountTarget = 30;
                        _pinchTutorialEnabled = true;
                        break;
                }
                _handEnabled = true;
            }
            else if (AbstractFacade<FeatureService>.Instance.IsHelpingHandEnabled()
                  && challengeDefinition.ModelType == ChallengeDefinition.GameMode.RANDOM
                  && !HasEverWonAnHipercube())
            {
                // A random-mode player with no random wins only gets the camera turned on; no hand
                // is enabled.
                EnableCamera();
            }
        }

        private static bool HasEverWonAnHipercube()
        {
            return AbstractFacade<PlayerFacade>.Instance.GetStats().WonRandomCount != 0;
        }

        private void DisableCamera()
        {
            _cameraController.SetCameraEnabled(false);
        }

        private void EnableCamera()
        {
            _cameraController.SetCameraEnabled(true);
        }

        private bool _disableInput = false;
        private bool _disableCamera = false;
        
        private void DisableInput()
        {
            _disableInput = true;
            MonoBehaviourSingleton<InputManager>.Instance.SetDefaultTagEnabled(false);
        }

        private void EnableInput()
        {
            _disableInput = false;
            MonoBehaviourSingleton<InputManager>.Instance.SetDefaultTagEnabled(true);
        }
        
        public void Update(GameplayData data)
        {
            // While the flag is set, input disabling is applied again every frame.
            if (_disableInput)
            {
                DisableInput();
            }
            
            _elapsedTime += Time.deltaTime;
            
            if (_showFxNewVoxelEnabled)
            {
                // Any change in the voxel total since the last frame dismisses the fake voxel
                // effect together with the hand.
                if (_showingFakeNewVoxel && UserPlaceOrRemoveVoxel(data))
                {
                    RemoveFakeNewVoxel();
                    HideHand();
                }
            }
            
            if (_handEnabled)
            {
                if (!_showingHand)
                {
                    TryShowHand(data);
                }

                TryRemoveHand(data);
            }

            // Stored last, so this frame's checks still compare against the previous frame's total
            // and can detect a change.
            _voxelsPlaced = data.CurrentCorrectVoxels + data.CurrentIncorrectVoxels;
        }

        private void TryShowHand(GameplayData data)
        {
            // The order sets the priority: tap-and-hold, tap, swipe, pinch, then pan; only the
            // first hint whose checks pass is shown, and its wait flag decides how it is
            // dismissed.
            if (CanShowtapAndHold(data))
            {
                _totalWrongVoxels = data.CurrentIncorrectVoxels;
                _waitTapAndHold = true;
                ShowHand3D("tapAndHold", data.LastIncorrectVoxel, new Vector3(0,0,0));
            }
            else if (CanShowTap())
            {
                _waitTap = true;
                ShowHand("tap", _tapTargetPosition);
            }
            else if (CanShowSwipe(data))
            {
                _waitSwipe = true;
                ShowHand("swipe", new Vector3(-150, 0, 0));
            }
            else if (CanShowPinch(data))
            {
                _waitPinch = true;
                ShowHand("pinch", new Vector3(0, 300, 0));
            }
            else if (CanShowPan(data))
            {
                _waitPan = true;
                ShowHand("pan", new Vector3(0, 300, 0));
            }
        }

        private void TryRemoveHand(GameplayData data)
        {
            if (!_showingHand) return;

            // _elapsedTime was reset in ShowHand, so this hides the hand _handTimeout seconds
            // after it appeared.
            if (TimedOut())
            {
                if (_waitSwipe || IsWaitingTap() || _waitPinch || _waitPan) HideHand();
            }

            // Tap hints end when the voxel total changes; camera hints end when the controller
            // reports the matching gesture.
            if (UserPlaceOrRemoveVoxel(data) && IsWaitingTap()) HideHand();
            if (_waitPan && UserPan(data)) HideHand();
            if (_waitPinch && UserZoom(data)) HideHand();
            if (_waitSwipe && UserSwipe(data)) HideHand();

        }

        private bool IsWaitingTap()
        {
            return _waitTapAndHold || _waitTap;
        }

        private bool TimedOut()
        {
            return _handTimeout != 0 && _elapsedTime > _handTimeout;
        }

        private bool CanShowPan(GameplayData data)
        {
            return _panTutorialEnabled && (_elapsedTime > _handDelay || TargetVoxelsCountReached()) && !UserPan(data) && data.CurrentCorrectVoxels >= 0;
        }

        private bool CanShowTap()
        {
            return _tapTutorialEnabled && _elapsedTime > _handDelay;
        }

        private bool CanShowPinch(GameplayData data)
        {
            return _pinchTutorialEnabled && (_elapsedTime > _handDelay || TargetVoxelsCountReached()) && !UserZoom(data) && data.CurrentCorrectVoxels >= 0;
        }

        private bool CanShowSwipe(GameplayData data)
        {  
            // The voxel target is only checked while the delay has not passed; the hint is skipped
            // if the user has already rotated the camera.
            return _swipeTutorialEnabled && (_elapsedTime > _handDelay || TargetVoxelsCountReached()) && !UserSwipe(data) && data.CurrentCorrectVoxels >= 0;
        }

        private bool TargetVoxelsCountReached()
        {
            // Reached when the placed total is at least the target; with a target of 16 and 16
            // placed, it returns true and sets the target to -1, so each target fires at most
            // once.
            var reached = _voxelsCountTarget > -1 && !(_voxelsCountTarget > _voxelsPlaced);
            if (reached)
            {
                _voxelsCountTarget = -1;
            }
            return reached;
        }

        private bool CanShowtapAndHold(GameplayData data)
        {
            // Shows only when the incorrect count has grown past the recorded one, for example
            // from 2 recorded to 3 now.
            return _tapAndHoldTutorialEnabled && _elapsedTime > _handDelay && data.CurrentIncorrectVoxels >= 0 && data.CurrentIncorrectVoxels > _totalWrongVoxels;
        }

        private void SpawnFakeNewVoxel(Vector3 position)
        {
            _showingFakeNewVoxel = true;

            // Parenting to the level container puts the local position in level coordinates; the
            // camera controller component stays off while the effect shows.
            _fakeNewVoxel = GameObject.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/FakeNewVoxelFx"));
            _fakeNewVoxel.transform.SetParent(_levelContainer);
            _fakeNewVoxel.transform.localPosition = position;
            _fakeNewVoxel.transform.localScale = Vector3.one;

            _cameraController.enabled = false;
        }

        private void RemoveFakeNewVoxel()
        {
            _showingFakeNewVoxel = false;

            // This runs on every HideHand, so the camera controller component is re-enabled even
            // when no fake voxel was spawned.
            _cameraController.enabled = true;

            if (_fakeNewVoxel != null)
            {
                GameObject.Destroy(_fakeNewVoxel);
            }
        }

        private bool UserPlaceOrRemoveVoxel(GameplayData data)
        {
            // True when the total differs from the last frame's, so both placing and removing a
            // voxel count.
            return _voxelsPlaced >= 0 && !(_voxelsPlaced == (data.CurrentCorrectVoxels + data.CurrentIncorrectVoxels));
        }

        private bool UserSwipe(GameplayData data)
        {
            return _cameraController.UserUsedCameraRotation;
        }

        private bool UserZoom(GameplayData data)
        {
            return _cameraController.UserUsedCameraZoom;
        }

        private bool UserPan(GameplayData data)
        {
            return _cameraController.UserUsedCameraPan;
        }

        private void ShowHand(string animName, Vector3 position)
        {
            // Resetting here makes _handTimeout count from the moment the hand appears.
            _elapsedTime = 0f;
            _showingHand = true;
            _hand = HelpingHand.Create("HelpingHand", animName, position, 0f, null);
        }

        /// <summary>
        /// Attaches the hand to a scene transform with an offset instead of a fixed position.
        /// </summary>
        private void ShowHand3D(string animName, Transform target, Vector3 offset)
        {
            _elapsedTime = 0f;
            _showingHand = true;
            _hand = HelpingHand.Create("HelpingHand", animName, target, offset, 0f, null);
        }

        private void HideHand()
        {
            if (_hand != null)
            {
                _hand.Remove();
                _hand = null;
            }

            _showingHand = false;
            _waitSwipe = false;
            _waitPinch = false;
            _waitTap = false;
            _waitPan = false;
            _elapsedTime = 0;
            // A delay this large means the hint does not return on time alone; only a reached
            // voxel target can show it again.
            _handDelay = 90000;

            if (!_disableCamera)
            {
                EnableCamera();
            }
            EnableInput();
            RemoveFakeNewVoxel();
        }

        public void Remove()
        {
            // Clears the hand, restores input and the camera controller, and destroys any fake
            // voxel.
            HideHand();
        }
    }
}
