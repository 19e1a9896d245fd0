/*
 * Holds the player's collections and tracks how many are complete. Initialize swaps in the list,
 * records the completed count, subscribes to hypercube inventory changes and raises
 * CollectionsInitialized. On each inventory change it recounts, and notifies the completed-changed
 * listeners only when the count differs from the recorded one. Counts and lookups query the list
 * live, because completion comes from the current inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Facades;

namespace Game.Data.Player.Collections
{
    public class PlayerCollections
    {
        /// <summary>
        /// Multicast delegate that AddCompletedChangedListener extends; the class offers no way to
        /// remove a listener.
        /// </summary>
        private Action _completedChanged;
        /// <summary>
        /// Completed count seen last, compared on each inventory change.
        /// </summary>
        private int _completedCount;

        public event EventHandler<EventArgs> CollectionsInitialized;

        public List<UserCollection> Collections { get; private set; }

        public PlayerCollections()
        {
            Collections = new List<UserCollection>();
        }

        public void Initialize(List<UserCollection> collections)
        {
            Collections = collections;
            _completedCount = GetCompletedCount();
            var inventory = AbstractFacade<InventoryFacade>.Instance;
            // Removes before adding so repeated Initialize calls leave one subscription instead of
            // one per call.
            inventory.RemoveOnHypercubeItemsChangedListener(OnInventoryChanged);
            inventory.AddOnHypercubeItemsChangedListener(OnInventoryChanged);
            if (CollectionsInitialized != null)
                CollectionsInitialized(this, EventArgs.Empty);
        }

        public void AddCompletedChangedListener(Action onCompletedChanged)
        {
            _completedChanged += onCompletedChanged;
        }

        public UserCollection GetById(string collectionId)
        {
            return Collections.FirstOrDefault(collection => collection.CollectionId == collectionId);
        }

        public UserCollection GetOwnerCollectionOf(string blueprintId)
        {
            // Matches either a regular blueprint or the collection's shiny one; the first such
            // collection wins, and null means none.
            return Collections.FirstOrDefault(collection =>
                collection.Contains(blueprintId) || collection.ShinyBlueprintId == blueprintId);
        }

        public int GetCompletedCount()
        {
            return Collections.Count(collection => collection.IsCompleted);
        }

        public int GetStartedCount()
        {
            // A collection counts as started once it has at least one blueprint found.
            return Collections.Count(collection => collection.BlueprintsFound > 0);
        }

        public int GetCollectibleModelsCount()
        {
            return Collections.Sum(collection => collection.BlueprintsFound);
        }

        public bool MustShowChangesNoti()
        {
            // True when any collection has unseen progress, or is complete but not yet claimed.
            return Collections.Any(collection => collection.HasChanges || (collection.IsCompleted && !collection.Claimed));
        }

        public void ClearAll()
        {
            Collections = new List<UserCollection>();
            // Listeners and the inventory subscription stay in place; with an empty list, later
            // recounts return 0.
            _completedCount = 0;
        }

        private void OnInventoryChanged()
        {
            int completed = GetCompletedCount();
            // Example: with 2 recorded, a change that leaves 2 complete notifies no one; a change
            // to 3 records 3 and notifies once. A drop notifies too.
            if (completed == _completedCount)
                return;
            _completedCount = completed;
            if (_completedChanged != null)
                _completedChanged();
        }
    }
}
