/*
 * Runs the free building mode screen. It wires the buttons, takes callbacks from
 * FreeModeScreenParameters, and shows a banner while open. _isBuildingModel switches it between a
 * building state and a rotation-fix state. A first valid save enters the rotation view, or saves
 * at once when editing a model; back or a cancelled save returns to building. Camera input is
 * locked on leaving the building state and unlocked on back, cancel and close, with game state,
 * camera and constructor reached through the FreeModeFacade singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.UI;
using Garvotor.Tweening;
using Game.Facades;
using Garvotor.Game.VideoAds;
using Game.Logic.Gameplay.GameRules;

namespace Game.UI.FreeMode
{
	public class FreeModeScreen : UIScreen
	{
		public const string SCREEN_NAME = "FreeModeScreen";

		public Logic.FreeMode.Menu.FreeColorMenu ColorsMenu;
		public EditionOptions BrushesMenu;
		public Button BackButton;
		public Button SaveButton;
		public Button PreviewButton;
		public Button BombButton;
		public Button RotateYAxisButton;

		/// <summary>
		/// True while the player places voxels, and false while the rotation-fix view shows after a
		/// successful validation.
		/// </summary>
		bool _isBuildingModel = true;

		Action _onBack;
		Action _onSetCorrectPreview;
		Action _onBomb;
		Action _onRotateYAxis;

		public GameplayCharacter Character;
		public List<Tweener> SetRotationStateTweens;
		private BannerManager _bannerManager;

		protected override void OnAwake()
		{
			BackButton.onClick.AddListener(OnBackToMenuClick);
			SaveButton.onClick.AddListener(OnSaveModelClick);
			PreviewButton.onClick.AddListener(OnPreviewClick);
			BombButton.onClick.AddListener(OnBombClick);
			RotateYAxisButton.onClick.AddListener(OnRotateYAxisClick);
		}

		protected override void OnInit(UIBaseParameters parameters)
		{
			base.OnInit(parameters);

			// The cast throws if the screen opens with any other parameters type.
			var parameter = (FreeModeScreenParameters)parameters;
			_onBack = parameter.OnBack;
			_onSetCorrectPreview = parameter.OnSetCorrectPreview;
			_onBomb = parameter.OnBomb;
			_onRotateYAxis = parameter.OnRotateYAxis;
			_bannerManager = gameObject.GetComponent<BannerManager>();
			_bannerManager.SetBannerPlacement("banner{platform}");
			_bannerManager.ShowBanner();
		}
				
		/// <summary>
		/// In the building state, back asks whether to leave; in the rotation state, it reverses
		/// the rotation tweens instead. Either way the screen ends up building, with camera input
		/// on and the character hidden.
		/// </summary>
		void OnBackToMenuClick()
		{
			if (_isBuildingModel)
			{
				ShowExitGamePopup();
			}
			else
			{
				SetRotationStateTweens.ForEach(tween => tween.PlayReverse());
			}

			AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(true);
			_isBuildingModel = true;
			Character.Hide();
		}

        void ShowExitGamePopup()
        {
            // Nothing changes unless the popup closes with OK.
            CancelGameConfirmationPopup.Show((popup, result) =>
            {
                if (result == UIPopupResult.OK)
                {
                    _onBack();
	                BackButton.enabled = false;
	                SaveButton.enabled = false;
                }
            });
        }

		/// <summary>
		/// In the building state a failed validation changes nothing. On success, input locks and
		/// the state leaves building; an edited model saves at once, while a new one first shows
		/// the rotation-fix view. In the rotation state a press validates again and tries to save.
		/// </summary>
		void OnSaveModelClick()
		{
			if (_isBuildingModel)
			{
				if (AbstractFacade<FreeModeFacade>.Instance.GameState().ValidateAndCreateBlueprintIfSuccess())
				{
					AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(false);
					_isBuildingModel = false;

					if (AbstractFacade<FreeModeFacade>.Instance.GameState().IsEditingModel)
					{
                        AbstractFacade<FreeModeFacade>.Instance.GameState().OnTrySaveModel(SaveCanceled);
					}
					else
					{
						SetFixModelRotatioView();
					}
				}
			}
			else
			{
                AbstractFacade<FreeModeFacade>.Instance.GameState().ValidateAndCreateBlueprintIfSuccess();
                Character.Hide();
                AbstractFacade<FreeModeFacade>.Instance.GameState().OnTrySaveModel(SaveCanceled);
            }

		}

        void SetFixModelRotatioView()
        {
			Character.ShowCharacterAndDialogue("TID_popup_freemode_end_rotate");
			_onSetCorrectPreview();
			SetRotationStateTweens.ForEach(tween => tween.PlayForward());
		}
        
        /// <summary>
        /// Passed to OnTrySaveModel; it undoes the rotation view and returns to the building state.
        /// </summary>
        void SaveCanceled()
        {
            _isBuildingModel = true;
            AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(true);
			SetRotationStateTweens.ForEach(tween => tween.PlayReverse());
        }

        /// <summary>
        /// The bomb popup opens only when the constructor allows a bomb.
        /// </summary>
        void OnBombClick()
		{
			if(AbstractFacade<FreeModeFacade>.Instance.Constructor().IsBombAllowed)
			{				
				ShowBombConfirmationPopup ();
            }
		}

		void ShowBombConfirmationPopup()
		{
            // OK calls the bomb callback, and any other result calls RestartScreenBomb.
            ConfirmationPopup.Show("BOMB", "BOMB", (popup, res) =>
            {
                if (res == UIPopupResult.OK)
                {
                    _onBomb();
                }
                else
                {
                    RestartScreenBomb();
                }
            });
        }

		void RestartScreenBomb()
		{
		}

        void OnPreviewClick ()
		{
			AbstractFacade<FreeModeFacade>.Instance.GameState().IncrementFrontViewClicks();
			_onSetCorrectPreview ();
		}

		/// <summary>
		/// Rotation requests are ignored while the constructor is exploding.
		/// </summary>
		void OnRotateYAxisClick ()
		{
			var constructor = AbstractFacade<FreeModeFacade>.Instance.Constructor();
			if(!constructor.IsExploding)
			{
				_onRotateYAxis();
			}
		}

		/// <summary>
		/// Works only in the building state and while the back button is active and enabled, so it
		/// does nothing once an exit has been confirmed.
		/// </summary>
		public override void OnAndroidBackKey ()
		{
			if (_isBuildingModel && BackButton.isActiveAndEnabled)
			{
				OnBackToMenuClick();
			}
		}

        /// <summary>
        /// Camera input comes back on even if the screen closes in the rotation state, and the
        /// banner shown in OnInit is hidden.
        /// </summary>
        protected override void OnClose()
        {
            AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(true);
            _bannerManager.HideBanner();
        }
    }
}
