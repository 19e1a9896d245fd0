/*
 * Top level of the player's base, parsed from JSON: a lot holds numbered patches, and each patch
 * is built with a back reference to it. State defaults to None when absent. The optional lock
 * decides IsLocked through the lock service, and RequiredLevel reads the first level condition of
 * that lock. Activate changes only the local state.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Game.Locks;
using Garvotor.Locks;
using Game.Locks.Definitions;
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public class Lot
    {
        private readonly global::Garvotor.Locks.Definitions.Lock _lock;

        public string Id { get; private set; }
        public int Number { get; private set; }
        public LotState State { get; private set; }
        public List<Patch> Patches { get; private set; }

        public Lot(JSONNode data)
        {
            Id = data["id"].Value;
            Number = data["number"].AsInt;
            // An empty or missing state means None; any other text is parsed ignoring case.
            State = string.IsNullOrEmpty(data["state"].Value) ? LotState.None : EnumUtils.Parse<LotState>(data["state"].Value, true);
            _lock = LockHelper.GetLock(data["lock"]);
            Patches = new List<Patch>();
            // A missing patches array yields an empty list rather than a null one.
            foreach (JSONNode patch in data["patches"].AsArray ?? new JSONArray())
            {
                Patches.Add(new Patch(this, patch));
            }
        }

        public bool IsActive
        {
            get { return State == LotState.Active; }
        }

        public bool IsLocked
        {
            // With no lock, a lot is never locked.
            get { return _lock != null && !LockService.Instance.IsUnlocked(_lock, null); }
        }

        public int RequiredLevel
        {
            get
            {
                // Only the first level condition counts; no lock or no level condition gives 0.
                var level = _lock == null ? null : _lock.UnlockConditions.OfType<LevelUnlockDefinition>().FirstOrDefault();
                return level == null ? 0 : level.Level;
            }
        }

        public void Activate()
        {
            State = LotState.Active;
        }
    }
}
