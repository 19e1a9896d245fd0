/*
 * Builds and animates the ranking list shown after a stage win. Initialize creates one row per
 * entry from the top-ranking list and holds the user's entry back, adding it last and highlighted
 * at the bottom. On the next frame the rows ranked above the user and the user row are lifted out
 * of the layout group and the user row plays "PopIn". When that animation raises "MoveAllItems",
 * the user row slides up into place while the remaining rows shift down to make room.
 */
using Garvotor.Game.Ranking;
using Garvotor.Tweening;
using Garvotor.Utils.Assets;
using Game.Data.Challenge;
using Game.Facades;
using Game.UI;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

public class RankingView : MonoBehaviour
{
	public VerticalLayoutGroup VerticalLayout;
	public float MoveRankingItemDuration = .75f;
	
	public RankingPlayer UserRankingPlayer { get; private set; }

	GameObject _userRankingPlayerGo;
	/// <summary>
	/// Number of non-user entries that come before the user in the ranking list, i.e. the rows
	/// ranked above the user.
	/// </summary>
	int _rankingItemsToMoveCounter;

	public void Initialize(StageCompletedData currentStageCompletedData)
	{
		var rankingList = MapFacade.Instance.GetFakeRanking().GetTopRanking(currentStageCompletedData);
		var rankingPath = string.Format("{0}{1}", "Prefabs/Popups/WinStage/", "RankingItem");
		var rankingItemsPrefab = AssetsManager.LoadPrefab(rankingPath);
		rankingList.ForEach(player =>
		{
			// The user entry is recorded but not instantiated here, so its row ends up last in the
			// layout.
			if (player is UserRankingPlayer)
			{
				UserRankingPlayer = player;
			}
			else
			{
				incrementToMoveCounter();
				InstantiateItem(rankingItemsPrefab, player, false);
			}
		});
		// Created last with the highlight colours, which places it below every other row. The
		// "MoveAllItems" animation event on this row starts the slide.
		_userRankingPlayerGo = InstantiateItem(rankingItemsPrefab, UserRankingPlayer, true);
		_userRankingPlayerGo.GetComponent<AnimationEventListener>().AddAction("MoveAllItems",MoveAllItems);
	}

	void incrementToMoveCounter()
	{
		// Counts only while the user entry has not been met yet, e.g. for [A, B, User, C] the
		// count ends at 2.
		if (UserRankingPlayer==null)
			_rankingItemsToMoveCounter++;
	}

	GameObject InstantiateItem(GameObject rankingItemsPrefab, RankingPlayer player, bool isActive)
	{
		var itemGo = Instantiate(rankingItemsPrefab, VerticalLayout.transform);
		itemGo.GetComponent<RankingItemView>().Initialize(player, isActive);
		return itemGo;
	}

	/// <summary>
	/// Work is deferred to the first Update after Initialize so the layout group has already
	/// positioned the rows. The component then disables itself, so this runs only once.
	/// </summary>
	void Update()
	{
		if (_userRankingPlayerGo == null)
			return;
		
		// The layout is switched off so the rows moved out below keep their positions and the
		// tweens are not overridden.
		VerticalLayout.enabled = false;
		ReorderGameobjects();
		AnimatePlayerItem("PopIn");
	
		enabled = false;
	}

	void ReorderGameobjects()
	{
		// Goes from the highest index down, because detaching a child shifts the later indices.
		// For [A, B, C, User] with count 2 it detaches B, then A, leaving C and User.
		for (int i = _rankingItemsToMoveCounter-1; i >= 0; i--)
		{
			// SetParent keeps world positions by default, so the rows stay where they appeared on
			// screen.
			VerticalLayout.transform.GetChild(i).SetParent(VerticalLayout.transform.parent);
		}
		_userRankingPlayerGo.transform.SetParent(VerticalLayout.transform.parent);
	}

	void MoveAllItems()
	{
		// After reordering, the first child left in the layout is the first row ranked below the
		// user, and its Y is where the user row belongs.
		var firstChildPositionY = GetFirstChildPositionY();
		var targetPosition = new Vector3(_userRankingPlayerGo.GetComponent<RectTransform>().anchoredPosition.x, firstChildPositionY);
		TweenRectPosition.Begin(_userRankingPlayerGo, MoveRankingItemDuration, targetPosition)
			.SetOnFinished(() => AnimatePlayerItem("PopOut"));
		// The container moves down by one row plus spacing, which shifts the rows ranked below the
		// user down while the user row moves up into the gap.
		var containerPosY = CalculateContainerPosY();
		var rankingContainerPosition = new Vector3(VerticalLayout.GetComponent<RectTransform>().anchoredPosition.x, containerPosY);
		TweenRectPosition.Begin(VerticalLayout.gameObject, MoveRankingItemDuration, rankingContainerPosition);
	}

	float GetFirstChildPositionY()
	{
		return VerticalLayout.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
	}

	float CalculateContainerPosY()
	{
		// Uses the user row's minimum height as the row height, e.g. Y 0, spacing 10 and minHeight
		// 80 give -90.
		return VerticalLayout.GetComponent<RectTransform>().anchoredPosition.y -
																					 VerticalLayout.spacing -
																					 _userRankingPlayerGo.GetComponent<LayoutElement>().minHeight;
	}

	void AnimatePlayerItem(string animation)
	{
		_userRankingPlayerGo.GetComponent<Animator>().SetTrigger(animation);
	}
}
