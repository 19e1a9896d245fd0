/*
 * Loads the ranking prefab under this object, initializes its RankingView with the finished
 * stage's data, and then builds analytics data from the user's resulting ranking entry.
 * InstantiateRankingContainer must run before GetEventData, because the view reference exists only
 * after it.
 */
using System.Collections.Generic;
using Garvotor.Game.Ranking;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Game.Data.Challenge;
using Game.Facades;
using Game.Metrics;
using UnityEngine;

namespace Game.UI
{
	public class RankingPopup : MonoBehaviour
	{
		RankingView _rankingView;

		public void InstantiateRankingContainer(StageCompletedData currentStageCompletedData)
		{
			var rankingPath = string.Format("{0}{1}", "Prefabs/Popups/WinStage/", "Ranking");
			var rankingContainer = Instantiate(AssetsManager.LoadPrefab(rankingPath), transform);
			_rankingView = rankingContainer.GetComponent<RankingView>();
			_rankingView.Initialize(currentStageCompletedData);
		}

		public Dictionary<string,object> GetEventData()
		{
			// Reads the user's position and grade from the view. This value is set only if the
			// ranking list contained a user entry.
			return MetricsDataGenerator.DataForShowRanking(_rankingView.UserRankingPlayer.Position,
				_rankingView.UserRankingPlayer.Grade);
		}
	}
}
