/*
 * Loads the player's collections, initializes the collection state and the completed-collection
 * listener, and then starts the thumbnail downloads. Unlike the other fetch tasks, the success
 * callback does not set _done. Instead, Update ends once every normal thumbnail result reports
 * IsDone. Completed-collection thumbnails are started but not waited for, and an error ends the
 * task at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Game.Blueprints;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Game.Loading.Tasks
{
    public class GetUserCollectionsLoadingTask : LoadingTask
    {
        public GetUserCollectionsLoadingTask(float weight = DefaultWeight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            var _done = false;
            List<AsyncResult<Texture2D>> cacheResults = null;
            GameInstances.commandsManager.GetUserCollections(
                    collections =>
                    {
                        Player.Instance.Collections.Initialize(collections);
                        GameInstances.completedCollectionListener.Initilalize();
                        // Assigning cacheResults is what lets the polling loop start checking for
                        // completion.
                        cacheResults = CacheCollectionsImages();
                    },
                    (code, message) =>
                    {
                        Debug.LogErrorFormat("Load user collections failed with error: {0} - {1}",
                            code, message);
                        _done = true;
                    });
            while (!_done)
            {
                // All results are done when the count of finished ones reaches the list size. With
                // zero collections the list is empty and 0 <= 0, so the task ends on the first
                // check after success.
                if (cacheResults != null && cacheResults.Count <= cacheResults.Count(result => result.IsDone))
                {
                    _done = true;
                }
                yield return null;
            }
        }

        private List<AsyncResult<Texture2D>> CacheCollectionsImages()
        {
            var results = new List<AsyncResult<Texture2D>>();
            // Example: ResourcesUrl "R" and id "c1" give "R/c1.png" here and "R/c1_completed.png"
            // for the completed thumbnail.
            const string url = "{0}/{1}.png";
            Player.Instance.Collections.Collections.ForEach(collection => results
                .Add(MonoBehaviourSingleton<BlueprintsManager>.Instance.GetCollectionThumbnail(
                    collection.CollectionId, string.Format(url, collection.ResourcesUrl, collection.CollectionId))));
            // These downloads are not added to results, so they do not hold the task open.
            Player.Instance.Collections.Collections.ForEach(collection => MonoBehaviourSingleton<BlueprintsManager>.Instance
                .DownloadCompletedCollectionThumbnail(collection.CollectionId, string.Format(url, collection.ResourcesUrl, collection.CollectionId + "_completed")));
            return results;
        }
    }
}
