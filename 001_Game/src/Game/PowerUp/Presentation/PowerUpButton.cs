using System;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Data;
using Game.PowerUp.Domain;
using Game.UI.Popups.Gameplay;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Game.TaskTriggers;
using Game.Logic;
using Garvotor.TaskTriggers;

namespace Game.PowerUp.Presentation
{
	/// <summary>
	/// Serializable so that one type's sprites and colors can be set in the Unity inspector.
	/// </summary>
	[Serializable]
	public class PowerUpIcon
	{
		public Sprite Icon;
		public Sprite Shadow;
		public Sprite Glow;
		public Color BackColor;
		public Color GlowColor;
	}

	[Serializable]
	public class PowerUpIcons
	{
		public PowerUpIcon Colorless;
		public PowerUpIcon Burst;
		public PowerUpIcon Win;

		/// <summary>
		/// Types without a case fall back to the Win set.
		/// </summary>
		public PowerUpIcon GetIconsByType(PowerUpType type)
		{
			switch (type)
			{
				case PowerUpType.Burst:
					return Burst;
				case PowerUpType.Colorless:
					return Colorless;
				case PowerUpType.Win:
					return Win;
			}

			return Win;
		}
	}

	/// <summary>
	/// Unity button for a single power-up. Configure applies the type's sprites and colors, plays
	/// the locked or unlocked idle animation, shows the quantity, and registers the button for
	/// tutorial animations. The power-up is shown as locked until its tutorial trigger has
	/// completed at least once. Clicks do nothing during cooldown or while the power-up is locked.
	/// Otherwise a zero quantity opens a buy tooltip, and a positive quantity plays the activation
	/// animation and opens a popup that gets the consume callback as its intro-done action.
	/// </summary>
	public class PowerUpButton : MonoBehaviour, IAnimableComponent
	{
		public PowerUpIcons Icons;
		public Image IconSprite;
		public Image ShadowSprite;
		public Image GlowSprite;
		public Image BackSprite;
		public Image TextBackSprite;
		public Image BackGlowSprite;
		public Image BackGlowSprite2;

		/// <summary>
		/// Set by StartCooldown and cleared only by StopCooldown. It blocks clicks and selects the
		/// cooldown branch in ShowPowerUp.
		/// </summary>
		private bool _isInCooldown;
		public TextMeshProUGUI QuantityText;
		public Image LockedImage;
		public Button button;
		private PowerUp.Domain.PowerUp _powerUp;
		public Animator Animator;

		public void Configure(PowerUp.Domain.PowerUp powerUp)
		{
			ShowPowerUp(powerUp, Icons.GetIconsByType(powerUp.Type));
		}

		private void ShowPowerUp(PowerUp.Domain.PowerUp powerUp, PowerUpIcon iconConfig)
		{
			// Stored first, because PowerUpTutorialShown, UpdateTexts and ComponentId all read
			// _powerUp.
			_powerUp = powerUp;

	    if (powerUp.Locked || !PowerUpTutorialShown())
	    {
		    ShowLocked();
	    }
	    else if (_isInCooldown)
	    {
		    ShowInCooldown();
	    }
	    else
	    {
		    ShowUnlocked();
	    }

      UpdateTexts();
			
			IconSprite.sprite = iconConfig.Icon;
			IconSprite.SetNativeSize();
			ShadowSprite.sprite = iconConfig.Shadow;
			ShadowSprite.SetNativeSize();
			GlowSprite.sprite = iconConfig.Glow;
			GlowSprite.SetNativeSize();
			BackSprite.color = iconConfig.BackColor;
			TextBackSprite.color = iconConfig.BackColor;
			BackGlowSprite.color = iconConfig.GlowColor;
			BackGlowSprite2.color = iconConfig.GlowColor;

			// Registers on every Configure call, under the id derived from the current power-up's
			// type.
			RegisterComponent();
		}

		private bool PowerUpTutorialShown()
		{
		  // For example, a Burst power-up checks the trigger "BurstPowerUpUnlocked"; zero
		  // completions count as the tutorial not yet shown.
		  string taskTriggerId = $"{_powerUp.Type.ToString()}PowerUpUnlocked";

      return TaskTriggersService.Instance.GetTaskTriggersTimesCompleted(taskTriggerId) != 0;
		}

		private void UpdateTexts()
		{
			QuantityText.text = _powerUp.Quantity.ToString();
		}

		void OnDestroy()
		{
			// Unregisters under the same type-based ComponentId that was used to register.
			UnregisterComponent();
		}

		void ShowLocked()
		{
			Animator.Play("PowerUpLockedIdle");
		}

		void ShowUnlocked()
		{
			Animator.Play("PowerUpUnlockedIdle");
		}

		void ShowInCooldown()
		{
		}

		public void AddListener(System.Action listener)
		{
			// Each call adds another handler. The cooldown flag is checked at click time, not when
			// the listener is added.
			button.onClick.AddListener(() =>
			{
				if (!_isInCooldown)
					OnButtonPressed(listener);
			});
		}

		private void OnButtonPressed(System.Action ConsumePowerUp)
		{
			// Checks only the real lock flag, so a power-up shown as locked because its tutorial
			// has not run still reaches the quantity check.
			if (_powerUp.Locked) return;

			if (_powerUp.Quantity <= 0)
		  {
		    ShowBuyPowerUp(ConsumePowerUp);
      }
			else
			{
			  UsePowerUp(ConsumePowerUp);
			}
		}

		private void UsePowerUp(System.Action ConsumePowerUp)
		{
			Animator.Play("PowerUpActivation");
			PowerUpUsedPopupParameters openParams = new PowerUpUsedPopupParameters
			{
				UsedPowerUp = _powerUp,
				OnIntroDone = ConsumePowerUp
			};
			MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PowerUpPopup", openParams, UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);
		}

		private void ShowBuyPowerUp(System.Action consumePowerUp)
		{
      // The buy offer is always for 5 items, priced at the single-item cost multiplied by 5.
      int quantity = 5;

      BuyPowerUpTooltipParameters parameters = new BuyPowerUpTooltipParameters
			{
				Target = transform,
				OnBuySuccess = () =>
				{
					// Only the quantity text is refreshed after a purchase; the lock state and the
					// animation are left as they were.
					UpdateTexts();
				},
				PowerUpIcon = Icons.GetIconsByType(_powerUp.Type),
        PowerUp = _powerUp,
        Quantity = quantity,
        Cost = Trades.CostHelper.MultiplyCost(_powerUp.Cost, quantity)

      };
			MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("ToolTipPowerUp", parameters, UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);
		}

		/// <summary>
		/// Drains the fill of both glow images from 1 to 0 linearly over the given seconds. Only
		/// the second tween's finish restores the unlocked idle animation and calls onComplete.
		/// </summary>
		private void AnimProgressBar(float time, System.Action onComplete)
		{
			TweenImageFill.Begin(BackGlowSprite.gameObject, time, 1f, 0f)
				.SetPlayMethod(Tweener.Method.Linear);

			TweenImageFill.Begin(BackGlowSprite2.gameObject, time, 1f, 0f)
				.SetPlayMethod(Tweener.Method.Linear)
				.SetOnFinished(() =>
			{
				Animator.Play("PowerUpUnlockedIdle");
				onComplete();
			});
		}

		public void StartCooldown(float time, bool showCooldownAnim)
		{
			_isInCooldown = true;
			// The flag is set even when no animation plays, and the animation does not clear it;
			// only StopCooldown does.
			if (showCooldownAnim) AnimProgressBar(time, () => { });
		}

		public void StopCooldown()
		{
			_isInCooldown = false;
		}

		#region Tutorial Methods

		/// <summary>
		/// For example, "powerUp_Burst" for a Burst power-up.
		/// </summary>
		public string ComponentId { get { return "powerUp_" + _powerUp.Type.ToString(); } }

		public void RegisterComponent()
		{
			GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
		}

		public void UnregisterComponent()
		{
			// Skips unregistering when there is no manager instance.
			if (GameTaskTriggersManager.GetInstance() != null)
			{
				GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);
			}
		}

		public void DoAnimation(string animId)
		{
			// Any other animation id does nothing.
			switch (animId)
			{
				case "showPopup":
					PowerUpIntroPopupParameters parameters = new PowerUpIntroPopupParameters();
					parameters.PowerUp = _powerUp.Type;
					MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PowerUpIntroPopup", parameters, UIPopupShowMode.SHOW_ONLY_AFTER_PREVIOUS_CLOSE);
					break;
				case "locked":
					Animator.Play("PowerUpLockedIdle");
					break;
				case "unlock":
					Animator.Play("PowerUpUnlock");
					break;
			}
		}

		public void OnTap()
		{
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public void RunTweens(bool forward = true, System.Action onComplete = null)
		{
		}

		public void StopTweens()
		{
		}
		#endregion
	}
}
