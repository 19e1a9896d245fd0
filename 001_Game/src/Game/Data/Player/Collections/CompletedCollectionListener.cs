using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Data.Player.Collections
{
    public class CompletedCollectionListener
    {
        private readonly HashSet<string> _completedAtStart = new HashSet<string>();
        private readonly Dictionary<string, HashSet<string>> _notified = new Dictionary<string, HashSet<string>>();

        private static PlayerCollections Collections
        {
            get { return PlayerData.Player.Instance.Collections; }
        }

        public void Initilalize()
        {
            _completedAtStart.Clear();
            _notified.Clear();
            foreach (var collection in Collections.Collections.Where(collection => collection.IsCompleted))
            {
                _completedAtStart.Add(collection.CollectionId);
            }
        }

        public void OnCollectionCompleted(string feature, Action<string> onCompleted)
        {
            HashSet<string> notified;
            if (!_notified.TryGetValue(feature, out notified))
            {
                notified = new HashSet<string>();
                _notified[feature] = notified;
            }
            var completed = Collections.Collections
                .Where(collection => collection.IsCompleted)
                .Select(collection => collection.CollectionId)
                .Where(id => !_completedAtStart.Contains(id) && !notified.Contains(id))
                .ToList();
            foreach (var collectionId in completed)
            {
                notified.Add(collectionId);
                onCompleted(collectionId);
            }
        }
    }
}
