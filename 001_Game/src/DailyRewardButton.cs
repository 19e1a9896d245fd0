/*
 * Shows the daily reward button only when the feature is enabled, shows a "!" badge while a reward
 * is ready, and opens the daily reward popup on click. If the reward board is not yet available at
 * Start, a coroutine checks for it every three seconds. Once the board exists, it sets the badge
 * and subscribes to the board's claim event. OnDestroy removes that same handler.
 */
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.DailyReward.Action;
using Game.DailyReward.Domain;
using Game.UI;
using Game.Utils;
using System.Collections;
using UnityEngine;

using Game.Facades;

public class DailyRewardButton : MonoBehaviour
{
	public UnityEngine.UI.Button button;
	public NotificationsCounter Badge;

	void Awake()
	{
		button.onClick.AddListener(OpenDailyRewardPopup);
	}

	private void Start()
	{
		bool enabled = AbstractFacade<FeatureService>.Instance.IsDailyRewardEnabled();
		gameObject.SetActive(enabled);
		// When the feature is off, the object is deactivated before any badge, subscription or
		// polling is set up.
		if (!enabled)
			return;

		SetBadge();
		AttachDailyRewardChangedEvents();
		if (GameInstances.dailyRewardBoards.Find() == null)
		{
			StartCoroutine(KeepChecking());
		}
	}

	private void SetBadge()
	{
		DailyRewardService dailyRewardService = new DailyRewardService(GameInstances.dailyRewardBoards);
		if (dailyRewardService.HasReadyReward())
		{ 
			Badge.gameObject.SetActive(true);
			Badge.text.SetText("!");
		}
		else
		{
			Badge.gameObject.SetActive(false);
        }
	}

	private void AttachDailyRewardChangedEvents()
	{
		DailyRewardBoard dailyRewardBoard = GameInstances.dailyRewardBoards.Find();
		if (dailyRewardBoard == null)
			return;

		dailyRewardBoard.AddOnDailyRewardClaimedListener(OnRewardClaimed);
	}

	private void DeattachDailyRewardChangedEvents()
	{
		DailyRewardBoard dailyRewardBoard = GameInstances.dailyRewardBoards.Find();
		if (dailyRewardBoard == null)
			return;

		dailyRewardBoard.RemoveOnDailyRewardClaimedListener(OnRewardClaimed);
	}

	private void OnRewardClaimed()
	{
		// A claim only hides the badge; HasReadyReward is checked again only when SetBadge runs.
		Badge.gameObject.SetActive(false);
	}

	private IEnumerator KeepChecking()
	{
		while (GameInstances.dailyRewardBoards.Find() == null)
		{
			// Polls with no limit, so this loop runs until the board appears or the object is
			// destroyed.
			yield return new WaitForSeconds(3);
		}

		SetBadge();
		AttachDailyRewardChangedEvents();
	}

	private void OpenDailyRewardPopup()
	{
		MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("DailyRewardPopUp");
	}

	private void OnDestroy()
	{
		DeattachDailyRewardChangedEvents();
	}
}
