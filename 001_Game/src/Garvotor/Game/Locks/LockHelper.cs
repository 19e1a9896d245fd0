/*
 * Builds a Lock from a JSON node. It turns the node's level, island, stage, lot and patch entries
 * into unlock definitions and adds each one to the lock.
 */
using System.Collections.Generic;
using Garvotor.Locks.Definitions;
using Game.Locks.Definitions;
using Game.Utils.Collections;
using SimpleJSON;

namespace Garvotor.Game.Locks
{
    public class LockHelper
    {
        public static Lock GetLock(JSONNode data)
        {
            // A null node returns null rather than an empty lock.
            if (data == null) return null;

            // A missing id becomes -1, so two locks without ids share that id.
            int id = data["id"] != null ? data["id"].AsInt : -1;

            Lock lockObject = new Lock(id);

            // The iterator runs here, and its definitions are added in this fixed order: level,
            // island, stage, lot, patch.
            GetUnlockDefinitions(data).ForEach(condition => lockObject.AddUnlockCondition(condition));

            return lockObject;
        }

        /// <summary>
        /// Lazily yields at most one definition per key. A key that is absent adds nothing, so
        /// {"level":3} gives one level definition.
        /// </summary>
        private static IEnumerable<IUnlockDefinition> GetUnlockDefinitions(JSONNode data)
        {
            if (data["level"] != null)
            {
                yield return new LevelUnlockDefinition(data["level"].AsInt);
            }

            if (data["island"] != null)
            {
                // These blocks read both id and state from the nested object. The definition's
                // constructor turns the state text into its enum.
                yield return new IslandUnlockDefinition(data["island"]["id"].Value, data["island"]["state"].Value);
            }

            if (data["stage"] != null)
            {
                yield return new StageUnlockDefinition(data["stage"]["id"].Value, data["stage"]["state"].Value);
            }

            if (data["lot"] != null)
            {
                yield return new LotUnlockDefinition(data["lot"]["id"].Value, data["lot"]["state"].Value);
            }

            if (data["patch"] != null)
            {
                yield return new PatchUnlockDefinition(data["patch"]["id"].Value, data["patch"]["state"].Value);
            }

        }
    }
}
