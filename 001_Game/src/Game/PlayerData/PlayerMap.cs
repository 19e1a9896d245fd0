/*
 * Holds the player's islands, built from the "islands" JSON array and kept sorted by island
 * number, and answers progress queries over them and their stages. The stage list is a flattened
 * view of every island's stages in island order. Each stage's activation and completion events are
 * re-raised with the map as sender, so listeners attach once here instead of to each stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Ranking;
using Game.Data.Player.World.Events;
using SimpleJSON;

namespace Game.PlayerData
{
    public class PlayerMap
    {
        public delegate void ChangedEventHandler();

        private List<Island> _islands = new List<Island>();

        public event ChangedEventHandler Changed;
        public event EventHandler<ActivateStageEventArgs> stageActivated;
        public event EventHandler<CompleteStageEventArgs> stageCompleted;

        public FakeRanking FakeRanking { get; private set; }

        public PlayerMap(JSONNode data)
        {
            foreach (JSONNode island in data["islands"].AsArray ?? new JSONArray())
            {
                _islands.Add(new Island(island));
            }
            // Ordering by Number lets MaxIslandReached and MaxStageReached take the last unlocked
            // entry as the furthest one.
            _islands.Sort((a, b) => a.Number.CompareTo(b.Number));
            ListenStages();
        }

        public IEnumerable<Island> Islands
        {
            get { return _islands; }
        }

        private IEnumerable<Stage> Stages
        {
            get { return _islands.SelectMany(island => island.Stages); }
        }

        public int StagesCompleted
        {
            get { return Stages.Count(stage => stage.IsComplete()); }
        }

        public int MaxIslandReached
        {
            get
            {
                // With islands 1, 2 and 3 where only 1 and 2 are unlocked, this yields 2; with
                // none unlocked it yields 0.
                var reached = _islands.LastOrDefault(island => !island.IsLocked);
                return reached == null ? 0 : reached.Number;
            }
        }

        public string MaxStageReached
        {
            get
            {
                // Searches stages across all islands in island order and returns null if every
                // stage is locked.
                var reached = Stages.LastOrDefault(stage => !stage.IsLocked);
                return reached == null ? null : reached.Id;
            }
        }

        public Island GetIsland(string islandId)
        {
            return _islands.FirstOrDefault(island => island.Id == islandId);
        }

        public Island GetIsland(int islandNumber)
        {
            return _islands.FirstOrDefault(island => island.Number == islandNumber);
        }

        public Stage GetStage(string stageId)
        {
            return Stages.FirstOrDefault(stage => stage.Id == stageId);
        }

        public void LoadFakeRankingPlayers()
        {
            FakeRanking = FakeRankingFactory.Create();
        }

        public void CopyDataFrom(PlayerMap other)
        {
            // Takes the other map's list itself, not a copy, so both maps then share the same
            // Island objects.
            _islands = other._islands;
            // Subscribes to the new stages before Changed so listeners see a fully wired map.
            ListenStages();
            if (Changed != null)
                Changed();
        }

        public void ClearAll()
        {
            // Raises no Changed event, unlike CopyDataFrom.
            _islands = new List<Island>();
            FakeRanking = null;
        }

        private void ListenStages()
        {
            foreach (var stage in Stages)
            {
                stage.stageActivated += OnStageActivated;
                stage.stageCompleted += OnStageCompleted;
            }
        }

        private void OnStageActivated(object sender, ActivateStageEventArgs args)
        {
            if (stageActivated != null)
                stageActivated(this, args);
        }

        private void OnStageCompleted(object sender, CompleteStageEventArgs args)
        {
            if (stageCompleted != null)
                stageCompleted(this, args);
        }
    }
}
