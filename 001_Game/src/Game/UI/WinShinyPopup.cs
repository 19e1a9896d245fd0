/*
 * Shows the win screen for a shiny model. Its labels come from the shiny challenge definition and
 * the player's collection. It renders the blueprint's 3D model into a RenderTexture shown on a
 * RawImage, and it offers a video-reward button worth the shiny sell reward. The back-to-main
 * button runs the place callback once and closes the popup. The continue button and the Android
 * back key close it too. On every close the preview model is removed, and the continue callback
 * runs once the popup has closed.
 */
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Game.Trades;
using Garvotor.Localization;
using System.Collections.Generic;
using TMPro;
using Game.Metrics;

namespace Game.UI
{
	public class WinShinyPopup : UIPopup
	{
		public const string POPUP_NAME = "WinShinyPopup";
		WinPopupParameters _winPopupParameters;
		public Button ContinueButton;
		public Button BtnBackToMain;
		public RawImage portrait;
		public ShowVideoRewardButton VideoRewardButton;
		ModelPortraitManager _preview;
		public RenderTexture texture;
		Action _onContinue;
		/// <summary>
		/// Guards OnPlace so its callback runs at most once per initialization, even under repeated
		/// taps.
		/// </summary>
		bool _actionsEnabled;
		Action _onPlace;
		string _blueprintName;

		public override bool UseBlocker { get { return false; } }

		protected override void OnPopupAwake()
		{
		}

		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			_actionsEnabled = true;
			_winPopupParameters = (WinPopupParameters)parameters;
			_onContinue = _winPopupParameters.OnContinue;
			_onPlace = _winPopupParameters.OnPlace;
			// The cast throws unless the challenge definition really is a
			// ShinyChallengeDefinition.
			ShinyChallengeDefinition shinyChallengeDef = (ShinyChallengeDefinition)_winPopupParameters.ChallengeDef;

			var labelsReplace = new Dictionary<string, object>()
			{
				{ "modelName", shinyChallengeDef.DisplayName },
				{ "modelDesc", shinyChallengeDef.BlueprintDescription },
				{ "collectionName", PlayerFacade.Instance.GetPlayer().GetCollectionById(shinyChallengeDef.CollectionId).DisplayName },
			};
			
			LocalizationHelper.RefreshTemplateLabels(gameObject, labelsReplace);
			AnimateModel();
			VideoRewardButton.Initialize(new ShowVideoRewardParams(_winPopupParameters.BpDef, GetSoftCurrencyShareReward(), ModelRarity.SHINY.ToString(), "shiny", null));
		}

		private int GetSoftCurrencyShareReward()
		{
			// A sell reward that is not a soft-currency reward, or is null, gives 0 for the share
			// reward.
			var reward = InventoryFacade.Instance.GetItemSellReward(ModelRarity.SHINY) as ScReward;
			if (reward == null)
				return 0;
			
			return reward.Amount;
		}

		void AnimateModel()
		{
			_preview = ModelPortraitManager.Create();
			_preview.BuildModel(_winPopupParameters.BpDef, null);
			_preview.ShowFromCamera(texture, portrait);

			// Listeners are attached here, after the preview is built, so the buttons only act
			// once the model is set up.
			BtnBackToMain.onClick.AddListener(OnPlace);
			ContinueButton.onClick.AddListener(CloseOk);
		}

		void CloseOk()
		{
			ClosePopup(UIPopupResult.OK);
		}

		private void OnPlace()
		{
			if (!_actionsEnabled)
				return;

			// The flag is cleared and the button disabled before the callback runs, so a tap
			// during the callback cannot re-enter.
			_actionsEnabled = false;
			DisableButtons();
			_onPlace();
			Close();
		}

		private void DisableButtons()
		{
			BtnBackToMain.interactable = false;
		}

		/// <summary>
		/// Used only by the Android back key: it drops the back-to-main listener so a later tap
		/// cannot fire the place path, then closes.
		/// </summary>
		void OnContinue()
		{
			RemoveButtonListeners();
			CloseAfterAnimateRebuild();
		}

		private void RemoveButtonListeners()
		{
			BtnBackToMain.onClick.RemoveAllListeners();
		}

		private void CloseAfterAnimateRebuild()
		{
			Close();
		}

		/// <summary>
		/// Every close path ends here, so the continue callback runs after the place callback as
		/// well.
		/// </summary>
		protected override void OnPopupClosed()
		{
			base.OnPopupClosed();
			_onContinue();
		}

		public override void OnAndroidBackKey()
		{
			OnContinue();
		}

		protected override void OnClosing()
		{
			// The preview is removed before the base closing logic runs.
			_preview.Remove();
			base.OnClosing();
		}
	}
}
