/*
 * Wraps the player's map of islands and stages for lookups, progress counters, fake-ranking data
 * and event subscriptions. Most members forward to the PlayerMap captured when the facade is
 * built. GetStageByBlueprintId searches the islands itself and, when nothing matches, reports an
 * analytics error and sends the player through an error popup that restarts the app. The island
 * lock queries rely on the island id existing.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Ranking;
using Garvotor.Utils;
using Game.Data.Player.World.Events;
using Game.Logic;
using Game.Metrics;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Facades {
    public class MapFacade : AbstractFacade<MapFacade> {

        /// <summary>
        /// Captured once at construction, so all calls and event subscriptions go to this PlayerMap
        /// instance.
        /// </summary>
        private PlayerMap _map = Player.Instance.Map;

        public Stage GetStage(string stageId) {
            return _map.GetStage(stageId);
        }

        /// <summary>
        /// Scans the islands in order and each island's stages in order, and returns the first
        /// stage whose BlueprintId matches.
        /// </summary>
        public Stage GetStageByBlueprintId(string blueprintId) {
            foreach (Island island in GetIslands()) {
                foreach (Stage stage in island.Stages) {
                    if (stage.BlueprintId == blueprintId) {
                        return stage;
                    }
                }
            }
            // If no stage matches, the error is sent as a reload-error metric and shown to the
            // player.
            string message = "Blueprint id " + blueprintId + " has not associated stage.";
            GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_RELOAD_ERROR,
                    MetricsDataGenerator.DataForErrorReloadEvent("Client Error", message));
            // Closing the popup restarts the app. The method still returns null at once, so
            // callers must handle null.
            MessagePopup.Show("ERROR", "ERROR_RELOAD", delegate {
                MonoBehaviourSingleton<GameLogic>.Instance.RestartApp();
            });
            return null;
        }

        /// <summary>
        /// Returns the same value as GetCompletedStagesCount.
        /// </summary>
        public int GetCompletedStages() {
            return _map.StagesCompleted;
        }

        public Island GetIsland(string islandId) {
            return _map.GetIsland(islandId);
        }

        public Island GetIsland(int islandNumber) {
            return _map.GetIsland(islandNumber);
        }

        /// <summary>
        /// Filtering is deferred, so the lock state is checked each time the result is enumerated,
        /// not when this is called.
        /// </summary>
        public IEnumerable<Island> GetUnlockedIslands() {
            return GetIslands().Where(island => !island.IsLocked);
        }

        public IEnumerable<Island> GetIslands() {
            return _map.Islands;
        }

        /// <summary>
        /// ToList copies the ids, so the list does not change with later map changes.
        /// </summary>
        public List<string> GetIslandsIds() {
            return _map.Islands.Select(island => island.Id).ToList();
        }

        public int GetMaxIslandReachedIndex() {
            return _map.MaxIslandReached;
        }

        /// <summary>
        /// Uses the numeric GetIsland overload with the MaxIslandReached index.
        /// </summary>
        public Island GetMaxIslandReached() {
            return _map.GetIsland(GetMaxIslandReachedIndex());
        }

        public string GetMaxStageReached() {
            return _map.MaxStageReached;
        }

        public PlayerMap GetMap() {
            return _map;
        }

        public int GetCompletedStagesCount() {
            return _map.StagesCompleted;
        }

        /// <summary>
        /// Subscriptions attach directly to the map's stageActivated and stageCompleted events. The
        /// remove methods need the same delegate instance.
        /// </summary>
        public void AddStageActivatedListener(System.EventHandler<ActivateStageEventArgs> stageActivated) {
            _map.stageActivated += stageActivated;
        }

        public void AddStageCompletedListener(System.EventHandler<CompleteStageEventArgs> stageCompleted) {
            _map.stageCompleted += stageCompleted;
        }

        public void RemoveStageActivatedListener(System.EventHandler<ActivateStageEventArgs> stageActivated) {
            _map.stageActivated -= stageActivated;
        }

        public void RemoveStageCompletedListener(System.EventHandler<CompleteStageEventArgs> stageCompleted) {
            _map.stageCompleted -= stageCompleted;
        }

        public void LoadFakeRankingPlayers() {
            _map.LoadFakeRankingPlayers();
        }

        public FakeRanking GetFakeRanking() {
            return _map.FakeRanking;
        }

        /// <summary>
        /// Uses the island returned by the lookup directly, so the id must belong to a known
        /// island. The same holds for IsIslandActivated.
        /// </summary>
        public bool IsIslandLocked(string islandId) {
            return GetIsland(islandId).IsLocked;
        }

        public bool IsIslandActivated(string islandId) {
            return GetIsland(islandId).IsActivated;
        }
    }
}
