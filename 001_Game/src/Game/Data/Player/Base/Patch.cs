/*
 * Middle level of the base: a patch belongs to one lot, carries an optional cost and lock, and
 * owns its spots. It counts as locked when its lot is locked or its own lock is still closed.
 * Activate applies the cost, marks the patch active and raises activated, which PlayerBase
 * subscribes to.
 */
using System;
using System.Collections.Generic;
using Garvotor.Game.Locks;
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using Game.Trades;
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public class Patch
    {
        private readonly global::Garvotor.Locks.Definitions.Lock _lock;

        public event EventHandler<EventArgs> activated;

        public string Id { get; private set; }
        public int Number { get; private set; }
        public Lot Lot { get; private set; }
        public Cost Cost { get; private set; }
        public PatchState State { get; private set; }
        public List<Spot> Spots { get; private set; }

        public Patch(Lot lot, JSONNode data)
        {
            Lot = lot;
            Id = data["id"].Value;
            Number = data["number"].AsInt;
            Cost = CostHelper.GetCost(data["cost"]);
            // An empty or missing state means None; any other text is parsed ignoring case.
            State = string.IsNullOrEmpty(data["state"].Value) ? PatchState.None : EnumUtils.Parse<PatchState>(data["state"].Value, true);
            _lock = LockHelper.GetLock(data["lock"]);
            Spots = new List<Spot>();
            foreach (JSONNode spot in data["spots"].AsArray ?? new JSONArray())
            {
                Spots.Add(new Spot(this, spot));
            }
        }

        public bool IsActive
        {
            get { return State == PatchState.Active; }
        }

        public bool IsLocked
        {
            // A locked lot locks every patch in it, whatever the patch's own lock says.
            get { return Lot.IsLocked || (_lock != null && !LockService.Instance.IsUnlocked(_lock, null)); }
        }

        public void Activate()
        {
            // A null cost makes activation free; otherwise the cost is applied before the state
            // changes.
            if (Cost != null)
                Cost.Apply();
            State = PatchState.Active;
            // Raised after the state change, so listeners already see IsActive as true.
            if (activated != null)
                activated(this, EventArgs.Empty);
        }
    }
}
