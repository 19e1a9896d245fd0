/*
 * Shows the win screen for a tutorial challenge. It always displays the full grade of 3 with
 * animation, together with the stage statistics and a rendered preview of the blueprint model.
 * Continue closes the popup with CANCEL and OnPlace closes it with OK. Either way the continue
 * callback runs after closing, and the preview is removed while closing.
 */
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Game.Data.Challenge;
using Game.Data.Player;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Garvotor.Game.Ranking;
using Garvotor.Utils.Pooling;

namespace Game.UI
{
	public class WinTutorialChallengePopup : UIPopup
	{
		public const string POPUP_NAME = "WinTutorialChallengePopup";
		
		public ChallengeDataViewController ChallengeDataViewController;

		public TextMeshProUGUI ModelNameText;
		public Button ContinueButton;
		public RawImage Portrait;
		public RenderTexture Texture;

		ModelPortraitManager _preview;
		SoundChannel _coinSoundChannel;
		Action _onContinue;
		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			WinPopupParameters winPopupParameters = (WinPopupParameters) parameters;
			// The listener is attached before the callback is stored; that is enough because a
			// click can only arrive after Init returns.
			SetButtonsListeners();
			_onContinue = winPopupParameters.OnContinue;
			CreateModelPortraitManager(winPopupParameters.BpDef);
			ModelNameText.text = winPopupParameters.ChallengeDef.DisplayName;
			ContinueButton.gameObject.SetActive(true);
			// The grade is fixed at 3 rather than taken from the stage data, and SetGrade's
			// default animates it.
			ChallengeDataViewController.GradeViewController.SetGrade(3);
			StageStats stageStats = GetStageStats(winPopupParameters.StageCompletedData);
			ChallengeDataViewController.ShowStats(stageStats);
		}

		private StageStats GetStageStats(StageCompletedData stageCompletedData)
		{
			return new StageStats(stageCompletedData.Seconds,
								  stageCompletedData.Glitches,
								  stageCompletedData.Missed,
								  stageCompletedData.TotalVoxels,
								  stageCompletedData.MaxStreak,
								  stageCompletedData.BuiltCount);
		}

		/// <summary>
		/// Closes with OK, while the continue button closes with CANCEL; both end in OnPopupClosed.
		/// </summary>
		public void OnPlace()
		{
			CloseOk();
		}

		public void OnContinue()
		{
			ClosePopup(UIPopupResult.CANCEL);
		}

		void SetButtonsListeners()
		{
			ContinueButton.onClick.AddListener(OnContinue);
		}

		private void CreateModelPortraitManager(BlueprintDefinition bpDef)
		{
			_preview = ModelPortraitManager.Create();
			_preview.BuildModel(bpDef, null);
			_preview.ShowFromCamera(Texture, Portrait);
		}

		void CloseOk()
		{
			ClosePopup(UIPopupResult.OK);
		}

		/// <summary>
		/// Invoked on every close regardless of result, so the stored continue callback always
		/// runs.
		/// </summary>
		protected override void OnPopupClosed()
		{
			base.OnPopupClosed();
			_onContinue();
		}

		protected override void OnClosing()
		{
			// Removes the preview model created in Init before the base closing logic.
			_preview.Remove();
			base.OnClosing();
		}

	}
}
