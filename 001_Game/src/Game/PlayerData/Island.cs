/*
 * Player island parsed from JSON: id, number, state, an optional lock and its stages sorted by
 * number. Lock checks go through LockService. The required level comes from the lock's first level
 * condition. Completion needs at least one stage, with every stage complete.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Locks;
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using Game.Locks.Definitions;
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.PlayerData
{
    public class Island
    {
        private readonly Lock _lock;
        private readonly List<Stage> _stages = new List<Stage>();

        public string Id { get; private set; }
        public int Number { get; private set; }
        public IslandState State { get; private set; }

        public Island(JSONNode data)
        {
            Id = data["id"].Value;
            Number = data["number"].AsInt;
            // An empty state value defaults to Available; otherwise EnumUtils.Parse reads the
            // text.
            State = string.IsNullOrEmpty(data["state"].Value) ? IslandState.Available : EnumUtils.Parse<IslandState>(data["state"].Value, true);
            _lock = LockHelper.GetLock(data["lock"]);
            // A missing or non-array stages node gives an empty array, so the island simply has no
            // stages.
            foreach (JSONNode stage in data["stages"].AsArray ?? new JSONArray())
            {
                // Each stage is given a back-reference to this island.
                _stages.Add(new Stage(this, stage));
            }
            // Sorting makes Stages follow stage numbers whatever the JSON order.
            _stages.Sort((a, b) => a.Number.CompareTo(b.Number));
        }

        public List<Stage> Stages
        {
            get { return _stages; }
        }

        public int RequiredLevel
        {
            get
            {
                var level = _lock == null ? null : _lock.UnlockConditions.OfType<LevelUnlockDefinition>().FirstOrDefault();
                // Without a lock or a level condition, the requirement is 0.
                return level == null ? 0 : level.Level;
            }
        }

        public bool IsLocked
        {
            // An island with no lock is never locked.
            get { return _lock != null && !LockService.Instance.IsUnlocked(_lock, null); }
        }

        public bool IsActivated
        {
            // Any state other than Available counts as activated.
            get { return State != IslandState.Available; }
        }

        public bool IsCompleted
        {
            // An island with no stages is never complete.
            get { return _stages.Count > 0 && _stages.All(stage => stage.IsComplete()); }
        }

        public void Activate()
        {
            State = IslandState.Activated;
        }
    }
}
