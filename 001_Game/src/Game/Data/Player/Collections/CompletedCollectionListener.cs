/*
 * Reports newly completed collections once per feature. Initilalize takes a snapshot of the
 * collections already claimed. OnCollectionCompleted then hands the callback each completed
 * collection that is not in that snapshot and has no stored notification key for the feature,
 * writing the key first. If Initilalize is never called, the snapshot is empty and claimed
 * collections can be reported too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Utils;

namespace Game.Data.Player.Collections
{
    public class CompletedCollectionListener
    {
        /// <summary>
        /// Feature comes first, then collection id: feature "F" and id "c1" give
        /// COLLECTION_COMPLETED_F_c1.
        /// </summary>
        private const string NotifiedKeyFormat = "COLLECTION_COMPLETED_{0}_{1}";

        /// <summary>
        /// Claimed ids at the time of the last Initilalize; they are never reported, whichever
        /// feature asks.
        /// </summary>
        private readonly HashSet<string> _claimedAtStart = new HashSet<string>();

        private static PlayerCollections Collections
        {
            get { return PlayerData.Player.Instance.Collections; }
        }

        public void Initilalize()
        {
            _claimedAtStart.Clear();
            foreach (var collection in Collections.Collections.Where(collection => collection.Claimed))
            {
                _claimedAtStart.Add(collection.CollectionId);
            }
        }

        public void OnCollectionCompleted(string feature, Action<string> onCompleted)
        {
            // ToList fixes the list before the loop writes keys, so those writes do not change the
            // set being iterated.
            var completed = Collections.Collections
                .Where(collection => collection.IsCompleted)
                .Select(collection => collection.CollectionId)
                .Where(id => !_claimedAtStart.Contains(id) && !GameInstances.storage.HasKey(string.Format(NotifiedKeyFormat, feature, id)))
                .ToList();
            foreach (var collectionId in completed)
            {
                // The key is written before the callback runs, so a collection is not reported
                // again for this feature even if the callback throws.
                GameInstances.storage.SetInt(string.Format(NotifiedKeyFormat, feature, collectionId), 1);
                onCompleted(collectionId);
            }
        }
    }
}
