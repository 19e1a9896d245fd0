/*
 * Asks PersonalModelsLoader for the user's models and yields the async result. It logs an error on
 * failure; success needs no further handling here.
 */
using System.Collections;
using Game.Pagination;
using Game.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class GetUserModelsLoadingTask : LoadingTask
    {
        public GetUserModelsLoadingTask() : base(DefaultWeight)
        {
        }

        protected override IEnumerator Update()
        {
            var result = PersonalModelsLoader.GetModels();
            yield return result;

            if (!result.Success)
            {
                Debug.LogErrorFormat("Load personal models failed with error: {0} - {1}",
                    result.ErrorCode, result.ErrorMessage);
            }
        }
    }
}
