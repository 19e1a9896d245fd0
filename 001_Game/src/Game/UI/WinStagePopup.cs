/*
 * Shows the story-stage win screen and runs its closing sequence through animator triggers and
 * animation events. Init fills the model name and stats, builds the model preview and reward
 * button, and plays "Enter". Only when the "OnEnterFinished" event has run do the grade animation
 * and the continue button become active. Continuing plays either the ranking sequence or
 * "Rebuild", and the matching animation event finally calls Close. The ranking is shown at most
 * once per blueprint, counted in stored storage, and only for players with a profile.
 */
using Garvotor.UI;
using Game.Data.Challenge;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Game.Data.Player.Inventory;
using Game.Metrics;
using Game.Trades;
using TMPro;
using System.Collections;

namespace Game.UI
{
	public class WinStagePopup : UIPopup
	{
		public const string POPUP_NAME = "WinStagePopup";
		/// <summary>
		/// Storage key template; the blueprint id fills the placeholder, giving one counter per
		/// blueprint.
		/// </summary>
		private const string PLAYERPREF_TIMESRANKINGSHOW = "TimesRankingShown_{0}";

		/// <summary>
		/// Set once continuing starts, so the Android back key cannot start the closing sequence a
		/// second time.
		/// </summary>
		bool _isBackDisabled;

		public ChallengeDataViewController ChallengeDataViewController;
		public Button BtnBackToMain;
		public RawImage portrait;
		public Animator PopupAnimator;
		/// <summary>
		/// How long the ranking stays visible before the exit animation is triggered.
		/// </summary>
		public float SecondsToCloseRanking = 5f;
		public RankingPopup RankingPopup;
		public override bool UseBlocker { get { return false; } }
		public RenderTexture texture;
		public ShowVideoRewardButton VideoRewardButton;
		public TextMeshProUGUI modelNameTxt;

		ModelPortraitManager preview;
		Action _onContinue;
		WinPopupParameters _winPopupParameters;

		protected override void OnPopupAwake()
		{
		}

		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			_winPopupParameters = (WinPopupParameters)parameters;
			_onContinue = _winPopupParameters.OnContinue;
			modelNameTxt.text = _winPopupParameters.ChallengeDef.DisplayName;

			RegisterAnimationEvents();
			StageCompletedData stageCompletedData = _winPopupParameters.StageCompletedData;
			StageStats stageStats = GetStageStats(stageCompletedData);

			ChallengeDataViewController.ShowStats(stageStats);
			preview = ModelPortraitManager.Create();
			preview.BuildModel(_winPopupParameters.BpDef, null);
			VideoRewardButton.Initialize(new ShowVideoRewardParams(_winPopupParameters.BpDef, GetShareSoftCurrencyReward(), ModelRarity.EXCEPTIONAL.ToString(), "story", null));
			preview.ShowFromCamera(texture, portrait);
			PopupAnimator.SetTrigger("Enter");
		}

		int GetShareSoftCurrencyReward()
		{
			var reward = InventoryFacade.Instance.GetItemSellReward(ModelRarity.EXCEPTIONAL) as ScReward;
			return reward == null ? 0 : reward.Amount;
		}

		private void RegisterAnimationEvents()
		{
			// Event names must match those raised by the popup's animations.
			// "CloseAfterAnimateRebuild" and "OnExitFinished" both close the popup, one after the
			// rebuild animation and one after the exit animation.
			gameObject.GetComponent<AnimationEventListener>().AddAction("CloseAfterAnimateRebuild", CloseAfterAnimateRebuild);
			gameObject.GetComponent<AnimationEventListener>().AddAction("OnEnterFinished", AnimateGradesAndModel);
			gameObject.GetComponent<AnimationEventListener>().AddAction("OnExitFinished", Close);
		}

		void AnimateGradesAndModel()
		{
			StageCompletedData stageCompletedData = _winPopupParameters.StageCompletedData;
			ChallengeDataViewController.GradeViewController.SetGrade(stageCompletedData.Grade, true);
			// The continue listener is added only after the enter animation, so taps during the
			// entrance do nothing.
			BtnBackToMain.onClick.AddListener(OnContinue);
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

		private void OnContinue()
		{
			_isBackDisabled = true;
			// Listeners are removed at once, so a second tap cannot trigger another transition.
			RemoveButtonListeners();

			if (ShowRanking)
			{
				PopupAnimator.SetTrigger("Transition");
				StartCoroutine(animateRankingAndClose());
			}
			else
			{
				// The rebuild animation's "CloseAfterAnimateRebuild" event closes the popup.
				PopupAnimator.SetTrigger("Rebuild");
			}
		}

		private void RemoveButtonListeners()
		{
			BtnBackToMain.onClick.RemoveAllListeners();
		}

		IEnumerator animateRankingAndClose()
		{
			// The ranking must exist before OnRankingShown, because the analytics event reads the
			// user's ranking entry from it.
			RankingPopup.InstantiateRankingContainer(_winPopupParameters.StageCompletedData);
			yield return new WaitForSeconds(SecondsToCloseRanking);
			OnRankingShown();
			// "Exit" leads to the "OnExitFinished" event, which calls Close.
			PopupAnimator.SetTrigger("Exit");
		}

		private void CloseAfterAnimateRebuild()
		{
			Close();
		}

		/// <summary>
		/// Runs after any close, so the continue callback fires on both the ranking and the rebuild
		/// paths.
		/// </summary>
		protected override void OnPopupClosed()
		{
			base.OnPopupClosed();
			_onContinue();
		}

		public override void OnAndroidBackKey()
		{
			if (_isBackDisabled)
				return;
			
			OnContinue();
		}

		protected override void OnClosing()
		{
			preview.Remove();
			base.OnClosing();
		}

		bool ShowRanking
		{
			// True only if the player has a profile and the stored count for this blueprint is
			// still 0.
			get { return PlayerFacade.Instance.HasSetProfile() && TimesRanKingShownForBp < 1; }
		}

		int TimesRanKingShownForBp
		{
			// A missing key reads as 0, so a blueprint that was never shown qualifies.
			get { return GameInstances.storage.GetInt(TimesRankingShownForBpPlayerPrefId, 0); }
		}

		string TimesRankingShownForBpPlayerPrefId
		{
			get{ return string.Format(PLAYERPREF_TIMESRANKINGSHOW, _winPopupParameters.ChallengeDef.BlueprintId); }
		}

		void OnRankingShown()
		{
			// Increments the per-blueprint counter, which blocks the ranking for this blueprint
			// from then on, then reports the ranking to analytics.
			GameInstances.storage.SetInt(TimesRankingShownForBpPlayerPrefId, TimesRanKingShownForBp + 1);
			SendEvent();
		}

		void SendEvent()
		{
			GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_GP_RANKING, RankingPopup.GetEventData());
		}
	}
}
