/*
 * Fetches the current user's features from the platform API as a weighted loading step and stores
 * the mapped result in GameInstances.availableFeatures. The coroutine resends the GET until a
 * response arrives that is not a connection error. Outside the local profile, each failed attempt
 * first waits for RequestHandlerHelper.ForceConnectionRetry to finish.
 */
using System.Collections;
using Game.Api;
using Game.Facades;
using Game.Settings;
using Game.Utils;
using Game.Utils.Http;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Game.Loading.Tasks
{
    public class LoadAvailableFeaturesTask : LoadingTask
    {
        private readonly string uriTemplate = "/games/VOX/users/{userId}/features";

        private readonly FeatureJsonMapper _mapper = new FeatureJsonMapper();
        private readonly PlayerFacade _playerFacade = PlayerFacade.Instance;

        public LoadAvailableFeaturesTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            var retry = true;
            var retriesCount = 0;
            while (retry)
            {
                // The URI is rebuilt on each attempt, so the user id is read again before every
                // resend.
                var uri = uriTemplate.Replace("{userId}", _playerFacade.GetUserId());
                using (IHttpRequest request = HttpRequestFactory.Get(GameSettings.PlatformUrl + uri))
                {
                    SetTimeout(request);
                    yield return request.Send();

                    var response = request.GetResponse();
                    // A missing response or a connection error code leaves retry true, so the loop
                    // sends a new request.
                    if (response == null || HttpUtils.IsConnectionErrorCode(response.StatusCode))
                    {
                        if (!IsLocalProfile())
                        {
                            var retryResult = RequestHandlerHelper.ForceConnectionRetry();

                            // Yields one frame at a time until the forced retry reports done.
                            while (!retryResult.IsDone)
                            {
                                yield return null;
                            }

                            retriesCount++;
                            Debug.LogFormat("Requesting availables features - count {0}", retriesCount);
                        }
                    }
                    else
                    {
                        // Any response not classed as a connection error ends the loop, whether or
                        // not it succeeded. A non-success status leaves the stored features
                        // unchanged.
                        retry = false;
                        if (HttpUtils.IsSuccessCode(response.StatusCode))
                        {
                            var availableFeatures = _mapper.MakeAvaibleFeatures(response.Text);
                            GameInstances.availableFeatures = availableFeatures;
                        }
                    }
                }
            }
        }

        private bool IsLocalProfile()
        {
            return EnvironmentUtils.CheckProfiles(Profile.Local.ToString());
        }

        private static void SetTimeout(IHttpRequest request)
        {
            // Fills in the timeout only when it is zero or negative, so a positive value already
            // on the request is kept.
            if (request.Timeout <= 0)
            {
                request.Timeout = GameSettings.HttpTimeout;
            }
        }
    }
}
